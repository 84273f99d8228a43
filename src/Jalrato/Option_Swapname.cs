/*
 * Runs the name change panel: it hides itself after caching its controls, and each time it is
 * enabled it pushes NAMESWAP onto the submenu stack and slides in. Send checks the entry and asks
 * the server to set the hero name, registering this object to receive the reply. Event applies the
 * name when the reply is "ok" and pops the submenu in every case.
 */
using UnityEngine;
using System.Collections;

using Jalrato;
using Newtonsoft.Json;

namespace Jalrato
{
    public class Option_Swapname : MonoBehaviour_Event
    {
        UIButton okButton;
        UIButton cancelButton;

        UIInput input;

        NguiAnim anim;

        public Option_Swapname()
        {
        }

        void Awake()
        {
            okButton = transform.FindChild("Send Button").GetComponent<UIButton>();
            cancelButton = transform.FindChild("Cancel Button").GetComponent<UIButton>();

            okButton.onClick.Add(new EventDelegate(onClicked_Send));
            cancelButton.onClick.Add(new EventDelegate(onClicked_Cancel));

            input = transform.FindChild("Input").GetComponent<UIInput>();
            anim = transform.GetComponent<NguiAnim>();
            // Hidden at start, so the panel appears only when something activates it, which runs
            // OnEnable.
            gameObject.SetActive(false);
        }

        void OnEnable()
        {
            AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.NAMESWAP);
            anim.MoveIn();
        }

        void Start()
        {

        }

        public override void Event(MSG_TYPE _msg_type, object _msg)
        {
            string _value = string.Empty;

            switch (_msg_type)
            {
                case MSG_TYPE.VALUE_SET:
                    {
                        
                        _value = ((MSG_paser)_msg).NextTocken();
                        Debug.Log(_value);

                        // Only an "ok" token updates the stored character name and the option UI
                        // label; any other reply leaves the name unchanged.
                        if (_value == "ok")
                        {
                            AManager.GetManager().Userinfo.basic.Charactername = input.value;
                            Option.instance.UI.setCharacterName();
                        }

                        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
                        break;
                    }
                    

                default:
                    AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                    break;
            }
        }

        void onClicked_Send()
        {
            if (input.value == string.Empty)
                return;
            
            // The limit counts bytes in the platform default encoding, not characters: with one
            // byte per letter, twelve letters pass and thirteen fail, while letters that need more
            // bytes reach the limit sooner.
            if (System.Text.Encoding.Default.GetBytes(input.value).Length > 12)
            {
                PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223),
                    AManager.instance.get_CommonText(397), ENUM_GROUP.POPUPTYPE.OK);
                return;
            }

            Net_ST.I.Register(this);
            Net_ST.I.Call_PrivateValSet("hero_name", input.value);
            
        }

        void onClicked_Cancel()
        {
            AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
        }


        /// <summary>
        /// Waits 0.25 seconds so the move-out animation can play before the panel is deactivated.
        /// </summary>
        public IEnumerator Closed()
        {
            anim.MoveOut();
            yield return new WaitForSeconds(0.25f);
            gameObject.SetActive(false);
        }


        public void Release()
        {
            okButton = cancelButton = null;
        }
    }
}
