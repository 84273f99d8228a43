/*
 * View for the style check. Awake finds the avatar texture, rank label, style title, five icon
 * sprites for head, top, bottom, left and right, three panel animations plus a background
 * animation, and routes the confirm button's message to onClicked_Closed. set_Icons fills each
 * equipped icon and counts matches against the player's style into isRight, which the model reads
 * through getRightParts for both the affection bonus and the rating. set_Rating reveals the rank
 * letter later with a bounce-fade tween, and uiOpen and uiClosed run the background and panel
 * animations in opposite orders.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StyleCheck_UI : MonoBehaviour
{
    UITexture avatarTex;
    UISprite[] icons;
    UILabel light_txt;

    NguiAnim backGroundAnim;

    NguiAnim[] uiAnims;

    UIButtonMessage confirmBtn;

    /// <summary>
    /// The model passes this label to the style result panel.
    /// </summary>
    public UILabel rank { get; set; }

    StyleCheck_Model MODEL { get { return StyleCheck_Manager.instance.MODEL; } }

    /// <summary>
    /// Number of shown parts whose style matches the player's; only set_Icons raises it, by one per
    /// matching icon, so one call over five icons adds 0 to 5.
    /// </summary>
    int isRight;

    public int getRightParts() { return isRight; }
    void Awake()
    {
        avatarTex = UIHelper.findChild(gameObject, "LIve2d_Portrait").GetComponent<UITexture>();


        rank = UIHelper.findChild(gameObject, "Result Message/rank_sprite").GetComponent<UILabel>();

        var titleRoot = transform.FindChild("Style Root/Lefts/Title Panel");

        light_txt = titleRoot.FindChild("label_type").GetComponent<UILabel>();

        var iconPanel = UIHelper.findChild(gameObject, "Style Root/Icon Panel");


        var backgroundAnim = transform.FindChild("Style Root");
        var matchPanel = transform.FindChild("Style Root/Lefts/Point Panel");

        var iconPanelPosY = iconPanel.GetComponent<NguiAnim>();
        var titlePanelPosX = titleRoot.GetComponent<NguiAnim>();

        var matchPanelPosZ = matchPanel.GetComponent<NguiAnim>();

        uiAnims = new NguiAnim[]{
            iconPanelPosY,titlePanelPosX,matchPanelPosZ
        };

        backGroundAnim = backgroundAnim.GetComponent<NguiAnim>();

        icons = new UISprite[5]{
        iconPanel.transform.FindChild("0_head").GetComponent<UISprite>(),
        iconPanel.transform.FindChild("1_top").GetComponent<UISprite>(),
        iconPanel.transform.FindChild("2_bottom").GetComponent<UISprite>(),
        iconPanel.transform.FindChild("3_left").GetComponent<UISprite>(),
        iconPanel.transform.FindChild("4_right").GetComponent<UISprite>(),
        };


        // UIButtonMessage calls its target by method name, so onClicked_Closed must keep this
        // exact name.
        confirmBtn = UIHelper.findChild(gameObject, "Result Message/closed_button").GetComponent<UIButtonMessage>();
        confirmBtn.target = gameObject;
        confirmBtn.functionName = "onClicked_Closed";
    }
    /// <summary>
    /// Only starts the model's Closed; the manager's teardown is reached through the model's
    /// startCheck.
    /// </summary>
    void onClicked_Closed()
    {
        Debug.Log("closed button!!!");
        StartCoroutine(MODEL.Closed());
    }

    public void set_Style(ref ENUM_GROUP.PARTS_STYLE style)
    {
        // Title text comes from StyleUtil for the mission's required style.
        light_txt.text = StyleUtil.Instance.GetStyleResult(ref style);
    }


    /// <summary>
    /// spriteNames, _text and checktxts are parallel arrays in icon order, and icons has five
    /// entries, so spriteNames must not be longer. An empty sprite name hides that slot's label
    /// group; otherwise the icon is shown and its raw style name is compared with the player's
    /// match style as a string. A mismatch shows two fixed common texts in black; a match counts
    /// toward isRight and shows the display style name. Example: top and bottom matching, hair
    /// accessory not, hands empty gives 2.
    /// </summary>
    public void set_Icons(ref string[] spriteNames, ref string[] _text, string[] checktxts)
    {
        for (int i = 0; i < spriteNames.Length; i++)
        {
            var smallParent = icons[i].transform.FindChild("Unequiped lable");
            if (spriteNames[i] != string.Empty)
            {
                smallParent.FindChild("background").gameObject.SetActive(true);
                UILabel label1 = smallParent.FindChild("label_1").GetComponent<UILabel>();
                UILabel label2 = smallParent.FindChild("label_2").GetComponent<UILabel>();
                icons[i].gameObject.SetActive(true);
                icons[i].spriteName = spriteNames[i];

                if (checktxts[i] != AManager.GetManager().getPlayerMatchStyle().ToString())
                {
                    label1.color = VColor.GetnguiColor(0, 0, 0, 255);
                    label2.color = VColor.GetnguiColor(0, 0, 0, 255);
                    label1.text = AManager.instance.get_CommonText(192);
                    label2.text = AManager.instance.get_CommonText(193);
                }
                else
                {
                    isRight++;
                    label1.text = _text[i];
                    label2.text = _text[i] + "                     ";
                }
                smallParent.gameObject.SetActive(true);
            }
            else
            {
                smallParent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides the label, waits 4.5 s, sets the lower-case letter and plays the bounce-fade tween at
    /// full alpha, then waits for the tween to end plus 2.33 s, so the coroutine lasts at least
    /// 6.83 s.
    /// </summary>
    public IEnumerator set_Rating(string r)
    {
        rank.alpha = 0;
        yield return new WaitForSeconds(4.5f);
        rank.text = r.ToLower();
        var action = NGUITools.ActiveAnimation(rank, EasyTween._In_Bounce_Fade);
        rank.alpha = 1;

        while (action.isPlaying)
        {
            yield return null;
        }
        yield return new WaitForSeconds(2.33f);
    }
    /// <summary>
    /// Background moves in first; the three panels follow 0.53 s later and the coroutine ends
    /// without waiting for them.
    /// </summary>
    public IEnumerator uiOpen()
    {
        backGroundAnim.MoveIn();

        yield return new WaitForSeconds(0.53f);
        for (int i = 0; i < uiAnims.Length; i++)
        {
            uiAnims[i].MoveIn();
        }
    }

    /// <summary>
    /// Panels move out first and the background 0.5 s later, ending 1 s after starting.
    /// </summary>
    public IEnumerator uiClosed()
    {
        for (int i = 0; i < uiAnims.Length; i++)
        {
            uiAnims[i].MoveOut();
        }
        yield return new WaitForSeconds(0.5f);
        backGroundAnim.MoveOut();
        yield return new WaitForSeconds(0.5f);
    }


    /// <summary>
    /// Clears the avatar texture before dropping cached objects, then destroys only this component.
    /// </summary>
    public void Release()
    {
        avatarTex.mainTexture = null;
        avatarTex = null;

        for (int i = 0; i < icons.Length; i++)
        {
            icons[i] = null;
        }
        icons = null;

        light_txt = null;
        backGroundAnim = null;

        for (int i = 0; i < uiAnims.Length; i++)
        {
            uiAnims[i] = null;
        }
        uiAnims = null;

        rank = null;

        confirmBtn = null;


        Destroy(this);
    }
}
