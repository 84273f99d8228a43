// Stand-in for the Live2D Cubism 2 framework for Unity: live2d.framework.L2DPhysics and
// live2d.framework.L2DTargetPoint. Physics keeps the bytes it was loaded from and moves no
// parameter (nothing is drawn); the target point is only constructed by the game.

using live2d;

namespace live2d.framework
{
    public class L2DPhysics
    {
        /// <summary>The physics settings the object was loaded from.</summary>
        public byte[] data;

        /// <summary>How many times updateParam has run.</summary>
        public int updateCount;

        public static L2DPhysics load(byte[] buf)
        {
            L2DPhysics physics = new L2DPhysics();
            physics.data = buf;
            return physics;
        }

        public void updateParam(ALive2DModel model)
        {
            updateCount++;
        }
    }

    /// <summary>Drag target for the model's gaze. The game only constructs it.</summary>
    public class L2DTargetPoint
    {
        public L2DTargetPoint()
        {
        }
    }
}
