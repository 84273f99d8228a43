// Stand-in for the NAS offerwall plugin (namespace Nas: Plugin, EventHandler).
// An offerwall that earns nothing: the wall "opens" and closes at once (OnNASWallClose), the point
// balance is always 0 (OnUserPointSuccess(0, "")), buying an item with points is refused
// (OnPurchaseItemNotEnoughPoint), and no reward is ever reported. Callbacks go, at once and inside
// the call, to the Nas.EventHandler on the GameObject named in init.

using UnityEngine;

namespace Nas
{
    /// <summary>Receives the plugin's callbacks; the game's NasHandler overrides them.</summary>
    public class EventHandler : MonoBehaviour
    {
        public virtual void OnNASWallClose()
        {
        }

        public virtual void OnUserPointSuccess(int point, string unit)
        {
        }

        public virtual void OnUserPointError(int code)
        {
        }

        public virtual void OnPurchaseItemSuccess(string itemId, int purchaseCount, int point, string unit)
        {
        }

        public virtual void OnPurchaseItemNotEnoughPoint(string itemId, int purchaseCount)
        {
        }

        public virtual void OnPurchaseItemError(string itemId, int purchaseCount, int errorCode)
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

        public bool isTestMode;
        public string userId;
        /// <summary>The GameObject the callbacks go to (given to init).</summary>
        public string handlerName;

        /// <summary>Points the user holds: none are ever earned.</summary>
        public int Points
        {
            get { return 0; }
        }

        public void init(bool isTestMode, string userId, string handlerName)
        {
            this.isTestMode = isTestMode;
            this.userId = userId;
            this.handlerName = handlerName;
        }

        /// <summary>Shows no wall: reports it closed.</summary>
        public void open(string userId)
        {
            EventHandler handler = FindHandler();
            if (handler != null)
            {
                handler.OnNASWallClose();
            }
        }

        public void getUserPoint()
        {
            EventHandler handler = FindHandler();
            if (handler != null)
            {
                handler.OnUserPointSuccess(Points, string.Empty);
            }
        }

        /// <summary>Any count costs more than the 0 points held, so it is refused.</summary>
        public void purchaseItem(string itemId, int purchaseCount)
        {
            EventHandler handler = FindHandler();
            if (handler != null)
            {
                handler.OnPurchaseItemNotEnoughPoint(itemId, purchaseCount);
            }
        }

        EventHandler FindHandler()
        {
            GameObject go = handlerName == null ? null : GameObject.Find(handlerName);
            if (go == null)
            {
                Debug.LogWarning("[Nas stand-in] no handler object called " + handlerName);
                return null;
            }
            return go.GetComponent<EventHandler>();
        }
    }
}
