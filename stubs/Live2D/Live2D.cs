// Stand-in for the Live2D Cubism 2 SDK for Unity: the class live2d.Live2D (SDK start-up).
// There is deliberately no namespace called "Live2D": it would hide this class from
// SimpleModel.cs's Live2D.init() (THIRDPARTY.md 1.3-1).

namespace live2d
{
    public class Live2D
    {
        static bool initialized;

        /// <summary>True once init() has been called.</summary>
        public static bool isInitialized
        {
            get { return initialized; }
        }

        /// <summary>Starts the SDK. Nothing is rendered, so it only records the call.</summary>
        public static void init()
        {
            initialized = true;
        }
    }
}
