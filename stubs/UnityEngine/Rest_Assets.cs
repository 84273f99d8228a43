// Stand-in for the Unity engine: the asset types TextAsset, Texture, Texture2D, AudioClip and
// AssetBundle. They hold the bytes they were made from; nothing is decoded for display.
//
// AssetBundle format of this stand-in (real .unity3d bundles cannot be read without Unity):
//   line 1:  <type>[ <asset name>]\n      type is TextAsset, Texture2D (or Texture) or AudioClip
//   rest:    the payload bytes as they are (text or binary; an image file; an audio file)
// A "\r\n" line end is accepted. Without a name on line 1 the asset is named after the bundle's
// file name without extension ("BG/room1.unity3d" -> "room1"). AssetBundle.Encode writes such a
// file; AssetBundle.LoadFromMemory / LoadFromFile and WWW.assetBundle read it.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
        public TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }

        /// <summary>The raw bytes, as in the file.</summary>
        public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

        /// <summary>The bytes read as UTF-8 (a leading byte-order mark is dropped).</summary>
        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override string ToString() { return text; }
    }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12,
        RGBA4444 = 13, BGRA32 = 14, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33,
        ETC_RGB4 = 34, ETC2_RGBA8 = 47
    }

    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
    }

    public class Texture2D : Texture
    {
        byte[] m_Data;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width;
            m_Height = height;
            this.format = format;
            filterMode = FilterMode.Bilinear;
        }

        public TextureFormat format { get; private set; }

        /// <summary>
        /// Keeps the bytes of a PNG or JPEG file and takes the size from its header; false (and
        /// nothing changed) when the bytes are neither.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (data == null || !ReadImageSize(data, out w, out h)) return false;
            m_Data = (byte[])data.Clone();
            m_Width = w;
            m_Height = h;
            return true;
        }

        public bool LoadImage(byte[] data, bool markNonReadable) { return LoadImage(data); }

        /// <summary>
        /// The image file this texture was loaded from (PNG, or the JPEG as it came: no pixels are
        /// kept to re-encode); an empty array for a texture never loaded.
        /// </summary>
        public byte[] EncodeToPNG() { return m_Data == null ? new byte[0] : (byte[])m_Data.Clone(); }

        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool Resize(int width, int height) { m_Width = width; m_Height = height; return true; }

        internal static bool ReadImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            // PNG: signature, then the IHDR chunk with big-endian width and height.
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47 && d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            // JPEG: walk the segments to the first start-of-frame marker.
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte m = d[i + 1];
                    if (m == 0xFF) { i++; continue; }
                    if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7)) { i += 2; continue; }
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Audio data holder: the bytes of the audio file. length (seconds) is read from a WAV
    /// header; for other formats it is 0 unless set.
    /// </summary>
    public class AudioClip : Object
    {
        public AudioClip() { data = new byte[0]; }

        public AudioClip(string name, byte[] data)
        {
            this.name = name;
            this.data = data ?? new byte[0];
            int ch, rate, bits, size;
            if (ReadWav(this.data, out ch, out rate, out bits, out size))
            {
                channels = ch;
                frequency = rate;
                samples = size / Math.Max(1, ch * bits / 8);
                length = rate > 0 ? (float)samples / rate : 0f;
            }
        }

        /// <summary>The audio file's bytes (stand-in member).</summary>
        public byte[] data { get; private set; }
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; }
        public int frequency { get; set; }

        static bool ReadWav(byte[] d, out int channels, out int rate, out int bits, out int dataSize)
        {
            channels = rate = bits = dataSize = 0;
            if (d.Length < 12 || Encoding.ASCII.GetString(d, 0, 4) != "RIFF" || Encoding.ASCII.GetString(d, 8, 4) != "WAVE") return false;
            int i = 12;
            bool fmt = false;
            while (i + 8 <= d.Length)
            {
                string id = Encoding.ASCII.GetString(d, i, 4);
                int size = BitConverter.ToInt32(d, i + 4);
                if (size < 0) return false;
                if (id == "fmt " && i + 24 <= d.Length)
                {
                    channels = BitConverter.ToInt16(d, i + 10);
                    rate = BitConverter.ToInt32(d, i + 12);
                    bits = BitConverter.ToInt16(d, i + 22);
                    fmt = true;
                }
                else if (id == "data")
                {
                    dataSize = Math.Min(size, d.Length - i - 8);
                    return fmt && channels > 0 && bits > 0;
                }
                i += 8 + size + (size & 1);
            }
            return false;
        }
    }

    public class AssetBundle : Object
    {
        Object m_MainAsset;
        bool m_Unloaded;

        /// <summary>The one asset of the bundle; null after Unload.</summary>
        public Object mainAsset { get { return m_Unloaded ? null : m_MainAsset; } }

        public bool Contains(string name) { return !m_Unloaded && m_MainAsset != null && m_MainAsset.name == name; }

        public Object LoadAsset(string name) { return Contains(name) ? m_MainAsset : null; }

        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name) as T; }

        public Object[] LoadAllAssets() { return m_Unloaded || m_MainAsset == null ? new Object[0] : new Object[] { m_MainAsset }; }

        /// <summary>Frees the bundle. Assets already taken out stay usable (either argument).</summary>
        public void Unload(bool unloadAllLoadedObjects) { m_Unloaded = true; }

        /// <summary>Writes a bundle of this stand-in's format (see the top of this file).</summary>
        public static byte[] Encode(string typeName, string assetName, byte[] payload)
        {
            string header = string.IsNullOrEmpty(assetName) ? typeName : typeName + " " + assetName;
            byte[] head = Encoding.UTF8.GetBytes(header + "\n");
            byte[] all = new byte[head.Length + (payload == null ? 0 : payload.Length)];
            Buffer.BlockCopy(head, 0, all, 0, head.Length);
            if (payload != null) Buffer.BlockCopy(payload, 0, all, head.Length, payload.Length);
            return all;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return LoadFromMemory(File.ReadAllBytes(path), Path.GetFileNameWithoutExtension(path));
        }

        public static AssetBundle LoadFromMemory(byte[] binary) { return LoadFromMemory(binary, null); }

        /// <summary>Reads the stand-in format; null (with an error logged) when the bytes are not one.</summary>
        public static AssetBundle LoadFromMemory(byte[] binary, string defaultName)
        {
            int nl = binary == null ? -1 : Array.IndexOf(binary, (byte)'\n');
            if (nl < 0 || nl > 256)
            {
                Debug.LogError("The AssetBundle '" + defaultName + "' can't be loaded because it was not built with the right version or build target.");
                return null;
            }
            string header = Encoding.UTF8.GetString(binary, 0, nl).TrimEnd('\r');
            int sp = header.IndexOf(' ');
            string type = sp < 0 ? header : header.Substring(0, sp);
            string assetName = sp < 0 ? defaultName : header.Substring(sp + 1);
            byte[] payload = new byte[binary.Length - nl - 1];
            Buffer.BlockCopy(binary, nl + 1, payload, 0, payload.Length);

            Object asset;
            switch (type)
            {
                case "TextAsset":
                    asset = new TextAsset(payload);
                    break;
                case "Texture":
                case "Texture2D":
                    Texture2D tex = new Texture2D(2, 2);
                    if (!tex.LoadImage(payload)) Debug.LogWarning("AssetBundle '" + defaultName + "': the texture payload is not a PNG or JPEG image.");
                    asset = tex;
                    break;
                case "AudioClip":
                    asset = new AudioClip(assetName, payload);
                    break;
                default:
                    Debug.LogError("The AssetBundle '" + defaultName + "' can't be loaded: unknown asset type '" + type + "'.");
                    return null;
            }
            asset.name = assetName ?? "";
            AssetBundle bundle = new AssetBundle();
            bundle.name = defaultName ?? "";
            bundle.m_MainAsset = asset;
            return bundle;
        }
    }
}
