/*
 * Holds the view for the mission stat check. On Awake it finds three panel animations, attaches a
 * CheckSlotObject to each of four slot children, picks the body sprite for the current target, and
 * wires two buttons that start hidden. The model calls set_isCheck once the check ends, revealing
 * the confirm button on success or the close button on failure. Confirming hands control back to
 * the model's request_Mission; closing pops the submenu without sending anything.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class MissionCheck_UI : MonoBehaviour
{
    NguiAnim[] uiAnims;
    UISprite bodySprite;
    UIButton closedButton;
    UIButton rightButton;

    /// <summary>
    /// Slot order is stat order: the model writes StatValue[i] to checkslots[i] and indexes by stat
    /// type, so the four children must stay in this order.
    /// </summary>
    public CheckSlotObject[] checkslots;

    MissionCheck_Model MODEL { get { return MissionCheck_Manager.instance.MODEL; } }

    void Awake()
    {
        uiAnims = new NguiAnim[3]{
            transform.FindChild("frame root/Frame").GetComponent<NguiAnim>(),
            transform.FindChild("frame root/List").GetComponent<NguiAnim>(),
            transform.FindChild("Man/root/body").GetComponent<NguiAnim>(),                
        };

        checkslots = new CheckSlotObject[4]{
        transform.FindChild("frame root/List/Grid/Slot1").gameObject.AddComponent<CheckSlotObject>(),
        transform.FindChild("frame root/List/Grid/Slot2").gameObject.AddComponent<CheckSlotObject>(),
        transform.FindChild("frame root/List/Grid/Slot3").gameObject.AddComponent<CheckSlotObject>(),
        transform.FindChild("frame root/List/Grid/Slot4").gameObject.AddComponent<CheckSlotObject>(),
        };


        bodySprite = transform.FindChild("Man/root/body").GetComponent<UISprite>();
        // The sprite name is the target's enum name in lower case plus "_body"; the shadow child
        // uses the same name.
        bodySprite.spriteName = AManager.instance.basic.target.ToString().ToLower() + "_body";
        bodySprite.transform.FindChild("shadow").GetComponent<UISprite>().spriteName = bodySprite.spriteName.ToString();

        closedButton = transform.FindChild("Buttons/closed button").GetComponent<UIButton>();
        closedButton.onClick.Add(new EventDelegate(onClicked_Closed));
        // Both buttons stay hidden until set_isCheck reveals one, so neither can be pressed before
        // the result is known.
        closedButton.gameObject.SetActive(false);

        rightButton = transform.FindChild("Buttons/right button").GetComponent<UIButton>();
        rightButton.onClick.Add(new EventDelegate(onClicked_Right));
        rightButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Starts all three move-in animations at once and returns without waiting for them.
    /// </summary>
    public IEnumerator uiOpen()
    {
        for (int i = 0; i < uiAnims.Length; i++)
        {
            uiAnims[i].MoveIn();
        }
        yield break;
    }
    public IEnumerator uiClosed()
    {
        for (int i = 0; i < uiAnims.Length; i++)
        {
            uiAnims[i].MoveOut();
        }

        yield break;
    }

    public void set_isCheck(bool stat)
    {
        if (stat)
        {
            rightButton.gameObject.SetActive(true);
        }
        else
        {
            closedButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sends the completion request; the submenu is popped later in the model's reply handler, not
    /// here.
    /// </summary>
    void onClicked_Right()
    {
        Debug.Log("=====================  미션 달성 닫기. =====================");
        AManager.instance.cameraColliderDelay(0.5f);
        MODEL.request_Mission();
    }

    /// <summary>
    /// Failure path: leaves mission data unchanged and pops the submenu directly.
    /// </summary>
    void onClicked_Closed()
    {
        AManager.instance.cameraColliderDelay(0.5f);
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
        Debug.Log("=====================  미션 미달성함 닫기. =====================");
    }

    /// <summary>
    /// Releases each slot before dropping the references, then destroys only this component.
    /// </summary>
    public void Release()
    {
        for (int i = 0; i < checkslots.Length; i++)
        {
            checkslots[i].Release();
            checkslots[i] = null;
        }
        checkslots = null;

        closedButton.onClick.Clear();
        closedButton = null;

        for (int i = 0; i < uiAnims.Length; i++)
        {
            uiAnims[i] = null;
        }
        uiAnims = null;

        Destroy(this);
    }

}
