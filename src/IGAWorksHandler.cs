/*
 * Connects IGAWorks reward events to AdIntegrated. The instance property finds or creates the
 * component, and Init, called from AdIntegrated.InitAll, pushes the shared user id and registers
 * the listeners. Closing the offerwall asks IGAWorks for pending client rewards; each reward info
 * becomes a gem add through SendAddGem and is then confirmed to IGAWorks, and the confirmation
 * result is only logged.
 */
using UnityEngine;
using IgaworksUnityAOS;

public class IGAWorksHandler : MonoBehaviour
{
    #region Singleton
    private static IGAWorksHandler s_Instance = null;
    public static IGAWorksHandler instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(IGAWorksHandler)) as IGAWorksHandler;
            }

            if (s_Instance == null)
            {
                GameObject container = new GameObject("IGAWorksHandler");
                s_Instance = container.AddComponent(typeof(IGAWorksHandler)) as IGAWorksHandler;
            }
            return s_Instance;
        }
    }
    #endregion

    /// <summary>
    /// Needs AdIntegrated.UId set first; otherwise the missing id is only logged and the listeners
    /// are still registered.
    /// </summary>
    public void Init()
    {
        AdIntegrated.instance.SetIGAWorksUserId();
        AddIGAWorksEvents();
    }

    void AddIGAWorksEvents()
    {
        // Offerwall Listener
        IgaworksUnityPluginAOS.Adpopcorn.setAdpopcornOfferwallEventListener();
        IgaworksUnityPluginAOS.OnClosedOfferwallPage = mOnClosedOfferwallPage;

        // Reward Listener
        IgaworksUnityPluginAOS.Common.setClientRewardEventListener();
        IgaworksUnityPluginAOS.OnGetRewardInfo = mOnGetRewardInfo;
        IgaworksUnityPluginAOS.OnDidGiveRewardItemRequestResult = mOnDidGiveRewardItemRequestResult;
    }

    void mOnClosedOfferwallPage()
    {
        Debug.Log("[IGAWorks] mOnClosedOfferwallPage() called");
        // call this method when the Offerwall window is closed, because add ads can be showed if the popupad has not been closed
        IgaworksUnityPluginAOS.Common.getClientPendingRewardItems();        
    }

    void mOnGetRewardInfo(string campaignkey, string campaignname, string quantity, string cv, string rewardkey)
    {
        Debug.Log("[IGAWorks] mOnGetRewardInfo() called");

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("[IGAWorks] campaignkey = ").Append(campaignkey).Append(", ");
        sb.Append("campaignname = ").Append(campaignname).Append(", ");
        sb.Append("quantity = ").Append(quantity).Append(", ");
        sb.Append("cv = ").Append(cv).Append(", ");
        sb.Append("rewardkey = ").Append(rewardkey);
        Debug.Log(sb.ToString());

        // ### Client Reward
        //	give reward
        string campaignKey = campaignkey;
        string campaignName = campaignname;
        string rewardQuantity = quantity;
        // The quantity string becomes the gem amount; Convert.ToInt32 throws on non-numeric text
        // and gives 0 for null.
        int rewardNum = System.Convert.ToInt32(quantity);

        // send gem
        AdIntegrated.instance.SendAddGem(AdIntegrated.eAdType.IGAWorks, rewardNum);

        // Confirms delivery with the conversion value and reward key from this same event, after
        // the gem add has been requested.
        IgaworksUnityPluginAOS.Common.didGiveRewardItem(cv, rewardkey);
    }

    void mOnDidGiveRewardItemRequestResult(bool isSuccess, string rewardkey)
    {
        Debug.Log("[IGAWorks] mOnDidGiveRewardItemRequestResult() called");

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("[IGAWorks] isSuccess = ").Append(isSuccess.ToString()).Append(", ");
        sb.Append("rewardkey = ").Append(rewardkey.ToString());
        Debug.Log(sb);
    }
}
