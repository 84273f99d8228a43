/*
 * View for the mission result panel. Awake caches the character texture, message label, their
 * animations, the panel animation and a frame animation that stays paused, and wires the close
 * button to pop the submenu. uiOpen staggers the panel, then character and message, then starts
 * the looping "complete.spb" animation; uiClosed runs the steps in reverse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionResult_UI : MonoBehaviour
{
    AF_SPRITE_ANI AF_Anim;
    UITexture characterUITex;
    UILabel msgLabel;
    NguiAnim uiAnim;
    NguiAnim characterAnim;
    NguiAnim msgLabelAnim;
    UIButton closedButton;
    UISprite slideSDIcon;


    float addlovable;




    MissionResult_Model MODEL { get { return MissionResult_Manager.instance.MODEL; } }

    void Awake()
    {
        characterUITex = transform.FindChild("Character Panel/Character").GetComponent<UITexture>();
        characterAnim = characterUITex.GetComponent<NguiAnim>();
        msgLabel = transform.FindChild("Character Panel/Label").GetComponent<UILabel>();
        msgLabelAnim = msgLabel.GetComponent<NguiAnim>();
        uiAnim = transform.GetComponent<NguiAnim>();
        AF_Anim = transform.FindChild("Animation Panel/AF Animation").GetComponent<AF_SPRITE_ANI>();
        // Kept paused until uiOpen assigns its sprite and starts it.
        AF_Anim.m_isAutoUpdate = false;
        closedButton = transform.FindChild("closed button").GetComponent<UIButton>();
        closedButton.onClick.Add(new EventDelegate(onClicked_Closed));
    }

    /// <summary>
    /// Timeline: panel in at 0 s, character and label at 0.3 s, frame animation at 0.6 s; the
    /// coroutine ends 2.94 s later, so a caller waiting on it resumes near 3.54 s.
    /// </summary>
    public IEnumerator uiOpen()
    {
        uiAnim.MoveIn();
        yield return new WaitForSeconds(0.3f);

        characterAnim.MoveIn();
        msgLabelAnim.MoveIn();

        yield return new WaitForSeconds(0.3f);

        AF_Anim.SetSprite("complete.spb");
        AF_Anim.m_isLoop = true;
        AF_Anim.m_isAutoUpdate = true;
        // Deactivating and reactivating runs the component's disable and enable handlers with the
        // new sprite and loop settings already applied.
        AF_Anim.gameObject.SetActive(false);
        AF_Anim.gameObject.SetActive(true);


        yield return new WaitForSeconds(2.94f);
    }


    public void set_lovable(float _value)
    {
        addlovable = _value;
    }

    public void set_MSGLabel(string _msg)
    {
        msgLabel.text = _msg;
    }

    public void set_character(ref Texture2D tex)
    {
        characterUITex.mainTexture = tex;
    }

    /// <summary>
    /// Hides the frame animation at once, moves the panel out 0.2 s after character and label, and
    /// ends 0.4 s after starting.
    /// </summary>
    public IEnumerator uiClosed()
    {
        characterAnim.MoveOut();
        msgLabelAnim.MoveOut();
        AF_Anim.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.2f);

        uiAnim.MoveOut();
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Only pops the submenu; it does not call the manager's Closed.
    /// </summary>
    public void onClicked_Closed()
    {
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    /// <summary>
    /// Clears the close button's handlers and drops cached references before destroying this
    /// component.
    /// </summary>
    public void Release()
    {
        AF_Anim = null;
        msgLabelAnim = null;
        characterUITex = null;
        msgLabel = null;
        uiAnim = null;
        characterAnim = null;
        closedButton.onClick.Clear();
        closedButton = null;
        slideSDIcon = null;
        Destroy(this);
    }
}
