/*
 * Reads a binary sprite file, fetched with WWW in the constructor, into the image size and name,
 * pixel rectangles keyed by module id, and animations keyed both by id and by description. Parsing
 * walks the stream in a fixed order, keeping modules, animation ticks, the image name,
 * descriptions and size, and seeking or reading past slices, bones, palettes, sockets and mounts.
 * AF_SPRITE_ANI uses the modules for uv and vertex placement and the ticks for timed, interpolated
 * layer transforms.
 */
using System.Collections.Generic;
using System.IO;

using UnityEngine;

public class AF_SPRITE_DATA
{
    public float img_Width;
    public float img_Height;
    public string img_Name;

    /// <summary>
    /// Module ids come from the file, and Add throws on a repeated id. AF_SPRITE_ANI draws only
    /// layers whose module id divided by 10000 gives 1.
    /// </summary>
    public Dictionary<int, MODULE> module_list = new Dictionary<int, MODULE>();
    public Dictionary<int, ANIMATION> animations_id = new Dictionary<int, ANIMATION>();
    /// <summary>
    /// Holds the first animation found for each description; later ones with the same text are
    /// reachable only by id.
    /// </summary>
    public Dictionary<string, ANIMATION> animations_name = new Dictionary<string, ANIMATION>();

    /// <summary>
    /// Set from the download result: false once the request succeeds, true when it reports an
    /// error.
    /// </summary>
    public bool isEmpty = true;

    // MODULE ( Ani 정보   Frame CHANNEL(CX, CY) )
    // 자리에 따른 위치 정보
    // LTRB상대
    public class MODULE
    {
        /// <summary>
        /// L and T are the top-left pixel; R and B are absolute edges computed as L + width and T +
        /// height, and CX, CY is the pivot offset inside the rect.
        /// </summary>
        public int L;
        public int T;
        public int R;
        public int B;
        public int CX;
        public int CY;
    }

    // Ani 정보
    // Frame 정보
    // Frame 기본
    public class ANIMATION
    {
        public int ID;
        public string DESC;
        public int FPS = 20;
        /// <summary>
        /// Largest tick FRAME across all layers, used as the loop length.
        /// </summary>
        public int MAX_FRAME;
        public LAYER[] LAYER_ARRAY;
    }

    public class LAYER
    {
        public int MODULE_INDEX;
        /// <summary>
        /// Twisted layers carry four corner offsets per tick and render as four triangles around a
        /// centre.
        /// </summary>
        public bool IS_TWIST;
        public TICK[] TICK_ARRAY;
    }

    // Frame 정보
    public class TICK
    {
        public byte TICK_TYPE;
        /// <summary>
        /// Start frame; the ticks of a layer are walked in array order.
        /// </summary>
        public int FRAME;
        public Vector2 LT, RT, LB, RB;//TEXTURE
        public Vector2 POS;
        public Vector2 SCALE;
        public bool FLIP_X, FLIP_Y;
        public float ROT;
        public int BLEND;
        public Color32 COLOR;
        /// <summary>
        /// Packed decimal code decoded by Check_FrameAni.
        /// </summary>
        public int TagFRAME;
        public bool LINKNEXT = true;
    }

    public AF_SPRITE_DATA(string _filePath)
    {
        // The loop spins until the request finishes, so construction blocks the calling thread.
        WWW www = new WWW(_filePath);

        while (www.isDone == false)
        {
        }

        isEmpty = www.error != null;

        if (isEmpty == false)
        {
            Stream meS = new MemoryStream(www.bytes);
            BinaryReader bin = new BinaryReader(meS);
            if (bin != null)
            {
                Parsing(bin);
                bin.Close();
            }
        }

        if (www.isDone == true)
        {
            www.Dispose();
        }
    }

    public void Parsing(BinaryReader br)
    {
        // 예약 영역.
        br.BaseStream.Seek(12, SeekOrigin.Current);

        // 모듈 영역.
        int module_length = br.ReadInt32();

        // Each module record holds an ignored int, the id, x, y, width, height, CX and CY,
        // followed by 8 skipped bytes.
        for (int i = 0; i < module_length; ++i)
        {
            br.ReadInt32();
            MODULE func = new MODULE();
            module_list.Add(br.ReadInt32(), func);

            func.L = br.ReadInt32();
            func.T = br.ReadInt32();
            func.R = func.L + br.ReadInt32();
            func.B = func.T + br.ReadInt32();
            func.CX = br.ReadInt32();
            func.CY = br.ReadInt32();

            // 좌표계 데이타를 건너뛴다.
            br.BaseStream.Seek(8, SeekOrigin.Current);
        }

        // 예약 영역.
        br.BaseStream.Seek(4, SeekOrigin.Current);

        // 슬라이스 영역.
        int slice_length = br.ReadInt32();

        // Slices take 12 bytes each and bones 16; both are skipped.
        br.BaseStream.Seek(slice_length * (4 * 3), SeekOrigin.Current);

        // 예약 영역.
        br.BaseStream.Seek(4, SeekOrigin.Current);

        int bone_length = br.ReadInt32();
        br.BaseStream.Seek(bone_length * (4 * 4), SeekOrigin.Current);

        // 예약 영역.
        br.BaseStream.Seek(4, SeekOrigin.Current);

        // 모션 영역.
        int animation_length = br.ReadInt32();

        for (int i = 0; i < animation_length; ++i)
        {
            // Animation record: an ignored int, the id, FPS and layer count, then the layers.
            br.ReadInt32();
            ANIMATION func = new ANIMATION();
            int id = br.ReadInt32();
            animations_id.Add(id, func);

            func.ID = id;

            func.FPS = br.ReadInt32();

            func.LAYER_ARRAY = new LAYER[br.ReadInt32()];
            for (int layer_i = 0; layer_i < func.LAYER_ARRAY.Length; layer_i++)
            {
                int imax_32 = br.ReadInt32();
                LAYER _layer = new LAYER();
                func.LAYER_ARRAY[layer_i] = _layer;

                // The layer word splits at 0x20000: 0x20000 + 10005 is twisted with module 10005,
                // while plain 10005 is not twisted.
                _layer.IS_TWIST = imax_32 / 0x20000 > 0;
                _layer.MODULE_INDEX = imax_32 % 0x20000;

                _layer.TICK_ARRAY = new TICK[br.ReadInt32()];

                for (int tick_i = 0; tick_i < _layer.TICK_ARRAY.Length; tick_i++)
                {
                    var _tick = new TICK();
                    _layer.TICK_ARRAY[tick_i] = _tick;

                    _tick.TICK_TYPE = (byte)br.ReadInt32();
                    _tick.FRAME = br.ReadInt32();

                    // Fixed-point values divided by 1024, so 1536 reads as 1.5.
                    _tick.POS = new Vector2(br.ReadInt32() / 1024f, br.ReadInt32() / 1024f);
                    _tick.SCALE = new Vector2(br.ReadInt32() / 1024f, br.ReadInt32() / 1024f);
                    _tick.ROT = br.ReadInt32() / 1024f;
                    _tick.BLEND = br.ReadInt32();

                    uint colormax_32 = br.ReadUInt32();

                    // Red, green and blue are stored inverted and alpha as is, so the word
                    // 0x00000080 gives white at alpha 128.
                    _tick.COLOR = new Color32(
                        (byte)((255 - (colormax_32 >> 24)) & 0xFF),
                        (byte)((255 - (colormax_32 >> 16)) & 0xFF),
                        (byte)((255 - (colormax_32 >> 8)) & 0xFF),
                        (byte)(colormax_32 & 0xFF)
                        );

                    _tick.TagFRAME = br.ReadInt32();

                    //Field1
                    int fi = br.ReadInt32();
                    // Bit 0 links to the next tick; bits 1 and 2 flip X and Y.
                    _tick.LINKNEXT = (fi & 0x1) > 0;
                    _tick.FLIP_X = (fi >> 1 & 0x1) > 0;
                    _tick.FLIP_Y = (fi >> 2 & 0x1) > 0;

                    // Only twisted layers store corner offsets; plain layers keep them at zero.
                    if (_layer.IS_TWIST)
                    {
                        _tick.LT = new Vector2(br.ReadInt32() / 1024f, br.ReadInt32() / 1024f);
                        _tick.RT = new Vector2(br.ReadInt32() / 1024f, br.ReadInt32() / 1024f);
                        _tick.LB = new Vector2(br.ReadInt32() / 1024f, br.ReadInt32() / 1024f);
                        _tick.RB = new Vector2(br.ReadInt32() / 1024f, br.ReadInt32() / 1024f);
                    }

                    func.MAX_FRAME = Mathf.Max(func.MAX_FRAME, _tick.FRAME);
                }
            }
        }

        // 예약 영역.
        br.BaseStream.Seek(4, SeekOrigin.Current);

        br.ReadInt32();
        // BinaryReader string with a length prefix.
        img_Name = br.ReadString();

        // 예약 영역.
        br.BaseStream.Seek(4, SeekOrigin.Current);

        // 대표 컬러 영역.

        int palettes_length = br.ReadInt32();
        for (int i = 0; i < palettes_length; ++i)
        {
            int argb32_length = br.ReadInt32();
            // Palette entries are read and discarded.
            br.ReadChars(argb32_length);
        }

        // 예약 영역.
        br.BaseStream.Seek(4, SeekOrigin.Current);

        // 소켓 영역.
        int sockets_length = br.ReadInt32();
        for (int i = 0; i < sockets_length; ++i)
        {
            br.ReadInt32();
            br.ReadString();
        }

        int mount_length = br.ReadInt32();
        for (int i = 0; i < mount_length; ++i)
        {
            br.ReadInt32();
            br.ReadString();
        }

        int description_length = br.ReadInt32();
        for (int i = 0; i < description_length; ++i)
        {
            int id = br.ReadInt32();
            // Each description must name an animation id read above, or the indexer throws.
            animations_id[id].DESC = br.ReadString();

            if (!animations_name.ContainsKey(animations_id[id].DESC))
            {
                animations_name.Add(animations_id[id].DESC, animations_id[id]);
            }
        }

        // 예약 영역.
        br.BaseStream.Seek(4, SeekOrigin.Current);

        // Image size comes last and sets the divisors for every uv.
        img_Width = br.ReadInt32();
        img_Height = br.ReadInt32();
    }
}
