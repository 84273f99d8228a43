/*
 * Draws and animates one Live2D model from a MonoBehaviour, looping a single motion and applying
 * physics each frame. If isload is already true at Awake, the model is built from the serialized
 * mocFile, textureFiles and motionFile. Otherwise it is built later by calling load_Model, then
 * load_Texture, which reuses motionFile and sets isload, and optionally load_Motion to swap the
 * motion. Update sets the transform matrix every frame. Render mode 1 draws in Update, while mode
 * 0 updates and draws in OnRenderObject, and clearing isload or the model stops both paths.
 */
using live2d;
using live2d.framework;
using UnityEngine;
using UnityEngine.UI;

public class SimpleModel : MonoBehaviour
{
    public Live2DModelUnity live2DModel { get; set; }

    EyeBlinkMotion eyeBlink = new EyeBlinkMotion();
    L2DTargetPoint dragMgr = new L2DTargetPoint();
    MotionQueueManager motionMgr;
    Live2DMotion motion;

    /// <summary>
    /// Projection from model canvas units into the transform's space, built from the canvas width
    /// on both axes.
    /// </summary>
    Matrix4x4 live2DCanvasPos;

    public TextAsset mocFile;
    public Texture2D textureFiles;
    public TextAsset motionFile;

    L2DPhysics physics;

    void Awake()
    {
        // Physics is loaded from a fixed Resources path for every instance, whether or not isload
        // is set.
        TextAsset physics_json = Resources.Load<TextAsset>("Live2d/body01/body01.physics");
        this.physics = L2DPhysics.load(physics_json.bytes);
        Resources.UnloadUnusedAssets();

        if (isload)
        {
            Live2D.init();
            live2DModel = Live2DModelUnity.loadModel(mocFile.bytes);
            live2DModel.setTexture(0, textureFiles);

            float modelWidth = live2DModel.getCanvasWidth();
            // Bottom is the width and top is 0, so canvas y grows downward; with a width of 1280
            // the box spans 0 to 1280 on both axes and depth spans -50 to 50.
            live2DCanvasPos = Matrix4x4.Ortho(0, modelWidth, modelWidth, 0, -50, 50);

            motionMgr = new MotionQueueManager();
            motion = Live2DMotion.loadMotion(motionFile.bytes);
        }
    }

    public void MotionFadeIn()
    {
        if(motion != null)
        {
            motion.getFadeIn();
        }
    }

    public void MotionFadeOut()
    {
        if(motion != null)
        {
            motion.getFadeOut();
        }
    }

    public void stopMotion()
    {
        if (motionMgr != null)
        {
            motionMgr.stopAllMotions();
        }
    }

    public void reset_Motion()
    {
        if(motionMgr != null)
        {
            isload = false;
            motionMgr.isFinished();    //update Loop을 위한.
            // Restarts the stored motion at once instead of waiting for Update to see the queue
            // finish.
            motionMgr.startMotion(motion, false);
            
            motion.setFadeOut(1);
            motion.setFadeIn(1);
            isload = true;
        }
    }

    public void load_Model(ref TextAsset moc)
    {
        Live2D.init();
        live2DModel = Live2DModelUnity.loadModel(moc.bytes);
    }

    public void load_Texture(ref Texture2D tex)
    {
        // Needs load_Model to have run first, because live2DModel is used without a null check.
        live2DModel.setTexture(0, tex);

        float modelWidth = live2DModel.getCanvasWidth();
        live2DCanvasPos = Matrix4x4.Ortho(0, modelWidth, modelWidth, 0, -50, 50);

        motionMgr = new MotionQueueManager();
        motion = Live2DMotion.loadMotion(motionFile.bytes);

        // Only from here on do Update and OnRenderObject process the model.
        isload = true;
    }

    public void load_Motion(ref TextAsset motionfile)
    {
        // A new queue replaces the old one, so a motion queued in the previous manager is no
        // longer applied.
        motionMgr = new MotionQueueManager();
        motion = Live2DMotion.loadMotion(motionfile.bytes);
    }

    public bool isload = false;
    void Update()
    {
        if (isload)
        {
            if (live2DModel == null)
            {
                return;
            }

            live2DModel.setMatrix(transform.localToWorldMatrix * live2DCanvasPos);

            if (live2DModel.getRenderMode() == 1)
            {
                live2DModel.draw();
            }

            // Outside play mode the model is only refreshed, and motion and physics are skipped.
            if (!Application.isPlaying)
            {
                live2DModel.update();
                return;
            }

            motionMgr.updateParam(live2DModel);

            // A finished motion is started again here, which is what makes the single motion loop.
            if (motionMgr.isFinished())
            {
                motionMgr.startMotion(motion, false);
            }

            // Physics runs after the motion parameters are applied and before update commits them.
            if (physics != null)
            {
                physics.updateParam(live2DModel);
            }

            live2DModel.update();
        }
    }

    public void Release_Model()
    {
        // Only the model reference is dropped; the null checks in Update and OnRenderObject then
        // skip all work.
        live2DModel = null;
    }

    void OnRenderObject()
    {
        if (live2DModel == null || !isload)
        {
            return;
        }

        if (live2DModel.getRenderMode() == 0)
        {
            live2DModel.update();
            live2DModel.draw();
        }
    }
    void OnDestroy()
    {
        live2DModel = null;
        motionMgr = null;
        mocFile = null;
        textureFiles = null;
        motionFile = null;
        motion = null;
    }
}
