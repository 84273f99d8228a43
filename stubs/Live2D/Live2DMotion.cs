// Stand-in for the Live2D Cubism 2 SDK for Unity: live2d.AMotion, live2d.Live2DMotion,
// live2d.MotionQueueManager and live2d.EyeBlinkMotion.
// Motions are read from the SDK's text motion format (.mtn: "$fps=30", "$fadein=ms",
// "$fadeout=ms" and "PARAM_ID=v0,v1,v2,..." lines, "#" comments); the queue plays them against
// game time (Time.deltaTime per updateParam) and writes the current frame's values into the
// model's parameters. Nothing is drawn.

using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace live2d
{
    public abstract class AMotion
    {
        int fadeInMsec = 1000;
        int fadeOutMsec = 1000;

        public void setFadeIn(int msec)
        {
            fadeInMsec = msec;
        }

        public void setFadeOut(int msec)
        {
            fadeOutMsec = msec;
        }

        public int getFadeIn()
        {
            return fadeInMsec;
        }

        public int getFadeOut()
        {
            return fadeOutMsec;
        }

        /// <summary>Length of one play in milliseconds.</summary>
        public abstract float getDurationMSec();

        /// <summary>Writes the values at timeMSec (from the motion's start) into the model.</summary>
        public abstract void updateParamExe(ALive2DModel model, float timeMSec);
    }

    public class Live2DMotion : AMotion
    {
        /// <summary>The bytes the motion was loaded from.</summary>
        public byte[] data;

        float fps = 30f;
        int frameCount;
        readonly List<string> paramIds = new List<string>();
        readonly List<float[]> paramValues = new List<float[]>();

        public static Live2DMotion loadMotion(byte[] buf)
        {
            Live2DMotion motion = new Live2DMotion();
            motion.data = buf;
            if (buf != null)
            {
                motion.Parse(Encoding.UTF8.GetString(buf));
            }
            return motion;
        }

        void Parse(string text)
        {
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line[0] == '#')
                {
                    continue;
                }

                int eq = line.IndexOf('=');
                if (eq <= 0)
                {
                    continue;
                }

                string key = line.Substring(0, eq).Trim();
                string value = line.Substring(eq + 1).Trim();

                if (key[0] == '$')
                {
                    float number;
                    if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        continue;
                    }
                    if (key == "$fps" && number > 0)
                    {
                        fps = number;
                    }
                    else if (key == "$fadein")
                    {
                        setFadeIn((int)number);
                    }
                    else if (key == "$fadeout")
                    {
                        setFadeOut((int)number);
                    }
                    continue;
                }

                // Lines such as "VISIBLE:PARTS_ID=..." address parts, not parameters.
                if (key.IndexOf(':') >= 0)
                {
                    continue;
                }

                string[] parts = value.Split(',');
                List<float> values = new List<float>();
                for (int k = 0; k < parts.Length; k++)
                {
                    float v;
                    if (float.TryParse(parts[k].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                    {
                        values.Add(v);
                    }
                }
                if (values.Count == 0)
                {
                    continue;
                }

                paramIds.Add(key);
                paramValues.Add(values.ToArray());
                if (values.Count > frameCount)
                {
                    frameCount = values.Count;
                }
            }
        }

        public override float getDurationMSec()
        {
            return frameCount * 1000f / fps;
        }

        public override void updateParamExe(ALive2DModel model, float timeMSec)
        {
            if (frameCount == 0)
            {
                return;
            }

            int frame = (int)(timeMSec * fps / 1000f);
            if (frame < 0)
            {
                frame = 0;
            }

            for (int i = 0; i < paramIds.Count; i++)
            {
                float[] values = paramValues[i];
                // A parameter with fewer frames holds its last value.
                int f = frame < values.Length ? frame : values.Length - 1;
                model.setParamFloat(paramIds[i], values[f]);
            }
        }
    }

    public class MotionQueueManager
    {
        class Entry
        {
            public AMotion motion;
            public float elapsedMSec;
            public int number;
        }

        readonly List<Entry> entries = new List<Entry>();
        int lastNumber;

        /// <summary>
        /// Starts a motion. A newly started motion takes over from the ones playing. Returns the
        /// entry's number, or -1 for no motion.
        /// </summary>
        public int startMotion(AMotion motion, bool isDelete)
        {
            if (motion == null)
            {
                return -1;
            }

            entries.Clear();
            Entry entry = new Entry();
            entry.motion = motion;
            entry.number = ++lastNumber;
            entries.Add(entry);
            return entry.number;
        }

        /// <summary>
        /// Plays the queued motions one step: writes their current values into the model, drops
        /// the ones that have ended, then advances by Time.deltaTime. False when nothing played.
        /// </summary>
        public bool updateParam(ALive2DModel model)
        {
            if (entries.Count == 0)
            {
                return false;
            }

            float stepMSec = Time.deltaTime * 1000f;
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                Entry entry = entries[i];
                if (model != null)
                {
                    entry.motion.updateParamExe(model, entry.elapsedMSec);
                }

                if (entry.elapsedMSec >= entry.motion.getDurationMSec())
                {
                    entries.RemoveAt(i);
                }
                else
                {
                    entry.elapsedMSec += stepMSec;
                }
            }
            return true;
        }

        /// <summary>True when no motion is playing.</summary>
        public bool isFinished()
        {
            return entries.Count == 0;
        }

        public void stopAllMotions()
        {
            entries.Clear();
        }
    }

    /// <summary>Automatic eye blinking. The game only constructs it.</summary>
    public class EyeBlinkMotion
    {
        public EyeBlinkMotion()
        {
        }
    }
}
