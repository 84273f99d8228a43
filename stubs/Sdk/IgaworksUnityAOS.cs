// Stand-in for the IGAWorks (Adpopcorn) Unity plugin for Android: namespace IgaworksUnityAOS,
// class IgaworksUnityPluginAOS with its Common and Adpopcorn parts and its callback slots.
// An offerwall that earns nothing: openOfferwall "opens" and closes at once
// (OnClosedOfferwallPage), there are never pending rewards, and OnGetRewardInfo is never called.
// Session calls only keep their state.

namespace IgaworksUnityAOS
{
    public static class IgaworksUnityPluginAOS
    {
        public delegate void ClosedOfferwallPage();
        public delegate void GetRewardInfo(string campaignkey, string campaignname, string quantity, string cv, string rewardkey);
        public delegate void DidGiveRewardItemRequestResult(bool isSuccess, string rewardkey);

        // Callback slots, assigned by the game with "=".
        public static ClosedOfferwallPage OnClosedOfferwallPage;
        public static GetRewardInfo OnGetRewardInfo;
        public static DidGiveRewardItemRequestResult OnDidGiveRewardItemRequestResult;

        public static bool isInitialized;

        public static void InitPlugin()
        {
            isInitialized = true;
        }

        public static class Common
        {
            public static bool applicationStarted;
            public static bool inSession;
            public static string userId;
            public static bool rewardListenerSet;

            public static void startApplication()
            {
                applicationStarted = true;
            }

            public static void startSession()
            {
                inSession = true;
            }

            public static void endSession()
            {
                inSession = false;
            }

            public static void setUserId(string userId)
            {
                Common.userId = userId;
            }

            public static void setClientRewardEventListener()
            {
                rewardListenerSet = true;
            }

            /// <summary>Nothing is ever pending, so OnGetRewardInfo is not called.</summary>
            public static void getClientPendingRewardItems()
            {
            }

            /// <summary>No reward was handed out, so the request is answered unsuccessful.</summary>
            public static void didGiveRewardItem(string cv, string rewardkey)
            {
                if (OnDidGiveRewardItemRequestResult != null)
                {
                    OnDidGiveRewardItemRequestResult(false, rewardkey);
                }
            }
        }

        public static class Adpopcorn
        {
            public static bool sensorLandscapeEnabled;
            public static bool offerwallListenerSet;

            public static void setSensorLandscapeEnable(bool enable)
            {
                sensorLandscapeEnabled = enable;
            }

            public static void setAdpopcornOfferwallEventListener()
            {
                offerwallListenerSet = true;
            }

            /// <summary>Shows no wall: reports it closed.</summary>
            public static void openOfferwall()
            {
                if (OnClosedOfferwallPage != null)
                {
                    OnClosedOfferwallPage();
                }
            }
        }
    }
}
