// Stand-in for the Tnk Factory offerwall plugin (namespace TnkAd: Plugin, EventHandler).
// An offerwall that earns nothing: the wall "opens" and closes at once (onClose(0)), the point
// balance is always 0 (onReturnQueryPoint(0), onReturnWithdrawPoints(0)), and no reward is ever
// reported. Callbacks go, at once and inside the call, to the TnkAd.EventHandler on the
// GameObject named by the handler name, as the plugin's send-by-name would.

using UnityEngine;

namespace TnkAd
{
    /// <summary>Receives the plugin's callbacks; the game's TnkHandler overrides them.</summary>
    public class EventHandler : MonoBehaviour
    {
        /// <summary>The name the plugin finds this handler by: its GameObject's name.</summary>
        public string handlerName
        {
            get { return gameObject.name; }
        }

        public virtual void onClose(int type)
        {
        }

        public virtual void onFailure(int errCode)
        {
        }

        public virtual void onReturnQueryPoint(int point)
        {
        }

        public virtual void onReturnPurchaseItem(long curPoint, long seqId)
        {
        }

        public virtual void onReturnWithdrawPoints(int point)
        {
        }
    }

    public class Plugin
    {
        static Plugin instance;

        public static Plugin Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Plugin();
                }
                return instance;
            }
        }

        /// <summary>The user name given by setUserName.</summary>
        public string userName;

        public bool videoCloseButton = true;

        public bool isInitialized;

        /// <summary>Points the user holds: none are ever earned.</summary>
        public int Points
        {
            get { return 0; }
        }

        public void initInstance()
        {
            isInitialized = true;
        }

        public void setUserName(string userName)
        {
            this.userName = userName;
        }

        public void showVideoCloseButton(bool show)
        {
            videoCloseButton = show;
        }

        /// <summary>Shows no wall: reports it closed (type 0) to the handler.</summary>
        public void popupAdList(string title, string handlerName)
        {
            EventHandler handler = FindHandler(handlerName);
            if (handler != null)
            {
                handler.onClose(0);
            }
        }

        public void queryPoint(string handlerName)
        {
            EventHandler handler = FindHandler(handlerName);
            if (handler != null)
            {
                handler.onReturnQueryPoint(Points);
            }
        }

        /// <summary>Withdraws the whole balance, which is 0, and reports that.</summary>
        public void withdrawPoints(string description, string handlerName)
        {
            EventHandler handler = FindHandler(handlerName);
            if (handler != null)
            {
                handler.onReturnWithdrawPoints(Points);
            }
        }

        static EventHandler FindHandler(string handlerName)
        {
            GameObject go = handlerName == null ? null : GameObject.Find(handlerName);
            if (go == null)
            {
                Debug.LogWarning("[TnkAd stand-in] no handler object called " + handlerName);
                return null;
            }
            return go.GetComponent<EventHandler>();
        }
    }
}
