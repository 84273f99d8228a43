// Stand-in for the Live2D Cubism 2 SDK for Unity: live2d.ALive2DModel and live2d.Live2DModelUnity.
// A renderer, so this model draws nothing: it keeps the bytes it was loaded from, its textures,
// its matrix and its parameter values (written by motions through setParamFloat).

using System.Collections.Generic;
using UnityEngine;

namespace live2d
{
    public abstract class ALive2DModel
    {
        /// <summary>
        /// Width of the model's canvas. The canvas size lives inside the binary .moc data, which
        /// this stand-in does not read, so it is a setting with a positive default
        /// (SimpleModel builds an orthographic matrix from it).
        /// </summary>
        public float canvasWidth = 1024f;

        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        /// <summary>How many times update() has run.</summary>
        public int updateCount;

        public float getCanvasWidth()
        {
            return canvasWidth;
        }

        /// <summary>Writes one parameter (motions write their current frame here).</summary>
        public void setParamFloat(string paramId, float value)
        {
            parameters[paramId] = value;
        }

        /// <summary>Reads one parameter; 0 when it was never written.</summary>
        public float getParamFloat(string paramId)
        {
            float value;
            return parameters.TryGetValue(paramId, out value) ? value : 0f;
        }

        /// <summary>Applies the parameters to the mesh in the real SDK; here it only counts.</summary>
        public void update()
        {
            updateCount++;
        }
    }

    public class Live2DModelUnity : ALive2DModel
    {
        /// <summary>Draw in OnRenderObject (the SDK's default).</summary>
        public const int L2D_RENDER_DRAW_MESH_NOW = 0;
        /// <summary>Draw in Update.</summary>
        public const int L2D_RENDER_DRAW_MESH = 1;

        /// <summary>The .moc bytes the model was loaded from.</summary>
        public byte[] mocData;

        /// <summary>Textures by slot number, as set by setTexture.</summary>
        public readonly Dictionary<int, Texture2D> textures = new Dictionary<int, Texture2D>();

        /// <summary>The last matrix given by setMatrix.</summary>
        public Matrix4x4 matrix;

        public int renderMode = L2D_RENDER_DRAW_MESH_NOW;

        /// <summary>How many times draw() has run (nothing is drawn).</summary>
        public int drawCount;

        public static Live2DModelUnity loadModel(byte[] buf)
        {
            Live2DModelUnity model = new Live2DModelUnity();
            model.mocData = buf;
            return model;
        }

        public void setTexture(int no, Texture2D texture)
        {
            textures[no] = texture;
        }

        public void setMatrix(Matrix4x4 m)
        {
            matrix = m;
        }

        public int getRenderMode()
        {
            return renderMode;
        }

        public void draw()
        {
            drawCount++;
        }
    }
}
