/*
 * Connects the option screen's UI to stored settings and to server messages. The UI is reached
 * through Option.instance, so this component only works while the Option root exists. Loading
 * copies the shared Userinfo.optionData into the UI, and ChagneData reads the UI back into that
 * object and writes it as JSON to the option file. Event handles a forced-termination message and
 * a social link notice.
 */
using UnityEngine;
using System.Collections;

using Jalrato;
using Newtonsoft.Json;
using System.IO;

namespace Jalrato
{
    public class Option_Model : MonoBehaviour_Event
    {
        public Option_Model()
        {
        }

        Option_UI UI
        {
            get { return Option.instance.UI; }
        }
        
        public override void Event(MSG_TYPE _msg_type, object _msg)
        {
            switch (_msg_type)
            {
                // Every PlayerPrefs key is deleted, including the attendance keys, before the quit
                // popup is shown.
                case MSG_TYPE.KILL_ME: // 강제 종료 리시브
                    PlayerPrefs.DeleteAll();
                    recived_YouFire();
                    break;
                case MSG_TYPE.SOCIAL_LINK:
                    PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), 
                        AManager.instance.get_CommonText(191), ENUM_GROUP.POPUPTYPE.OK);
                    break;
                default:
                        AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                    break;
            }

        }

        public IEnumerator Open()
        {
            yield return StartCoroutine(UI.uiOpen());
           
        }

		public IEnumerator Closed()
		{
            yield return StartCoroutine(UI.uiClosed());
		}

        // 바꿔 주어지는 녀석들
        public void set_LoadData()
        {
            UI.set_load(AManager.GetManager().Userinfo.optionData);
        }
        
        #region SAVE

        /// <summary>
        /// Only bgm, voice, speed, effect and push are copied from the UI; the version field keeps
        /// its current value.
        /// </summary>
        public void ChagneData()
        {
            // UI로 부터 보이스 정보를 가져온다.
            AManager.GetManager().Userinfo.optionData.set_bgm(UI.getBGM());
            AManager.GetManager().Userinfo.optionData.set_voice(UI.getVoice());
            AManager.GetManager().Userinfo.optionData.set_speed(UI.getSpeed());
            AManager.GetManager().Userinfo.optionData.set_effect(UI.getEffect());
            AManager.GetManager().Userinfo.optionData.set_push(UI.getPush());

            SaveData(AManager.GetManager().Userinfo.optionData);
        }

        public void SaveData(OptionData data)
        {
            JsonSerialize<OptionData>(data, AManager.OPTION_PATH);
        }

        public string JsonSerialize<T>(T _data, string path)
        {
            Debug.logger.Log(path);
            path = AManager.getPathForDocumentsFile_2(path);
            Debug.logger.Log(path);

            // File.CreateText creates the file or overwrites it, so each save replaces the whole
            // file.
            using (StreamWriter sw = File.CreateText(path))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(sw, _data);
            }

            // The file gets the serializer's default output, while the returned string is a
            // separate, indented serialization of the same data.
            return JsonConvert.SerializeObject(_data, Formatting.Indented);

        }
        #endregion

        #region YouFire + JalratoWorld

        void recived_YouFire()
        {
            // The popup's OK button is bound to the manager's Quit method.
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(230),
                AManager.instance.get_CommonText(184), ENUM_GROUP.POPUPTYPE.OK,
                new EventDelegate(AManager.GetManager().Quit), null);

        }
        #endregion

        public void Release()
        {
            Destroy(this);
        }

    }
}
