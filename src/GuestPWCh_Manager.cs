/*
 * Owns the guest password-change panel. Awake publishes the static instance and adds the model to
 * the "Model" child. Start hides the title's join choices, pushes GuestPWChange onto the scene's
 * submenu stack and opens after 0.1 s. Closed restores the start button and calls Release, which
 * clears instance so another panel can open later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuestPWCh_Manager : MonoBehaviour
{
  public static GuestPWCh_Manager instance = null;

  public GuestPWCh_Model MODEL { get; set; }
  public GuestPWCh_UI UI { get; set; }

  void Awake()
  {
    instance = this;
    MODEL = transform.FindChild("Model").gameObject.AddComponent<GuestPWCh_Model>();
    UI = transform.FindChild("UI").gameObject.GetComponent<GuestPWCh_UI>();
  }

  IEnumerator Start()
  {
    (AManager.GetManager().baseUI as Title).JoinSelect_View(false);
    (AManager.GetManager().baseUI as Title).SetStartButton(false);

    AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.GuestPWChange);
    yield return new WaitForSeconds(0.1f);
    StartCoroutine(Open());
  }

  public IEnumerator Open()
  {
    yield return StartCoroutine(MODEL.Open());
  }
  public IEnumerator Closed()
  {
    yield return StartCoroutine(MODEL.Closed());

    (AManager.GetManager().baseUI as Title).SetStartButton(true);

    Release();
  }

  public void Release()
  {
    instance = null;
    MODEL.Release(); MODEL = null;
    UI.Release(); UI = null;

    GameObject.Destroy(this);
    GameObject.Destroy(gameObject);
  }
}
