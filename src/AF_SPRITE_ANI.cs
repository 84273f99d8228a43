/*
 * Plays frame-based sprite animations on a Unity object by rebuilding a mesh from parsed sprite
 * data on each Update, in the editor as well as in play mode. Public fields such as the sprite
 * path, animation name or id and the NGUI flag are compared each Update with private copies, and
 * any change triggers LoadSprite, SetVisual, SetVisualID or SetNgui. LoadSprite fetches the
 * AF_SPRITE_DATA and its texture through STM.I and picks an animation. Update(float) then advances
 * m_dt by frame time, and GetList_Render turns the frame number into per-layer quads with
 * interpolated ticks. A new mesh with triangles is built only after an animation is chosen; other
 * frames overwrite vertices, colours and uv in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// 에디터에서도 실행
[ExecuteInEditMode]
public class AF_SPRITE_ANI : MonoBehaviour
{
    /// <summary>
    /// Parsed sprite file, set by LoadSprite; while it is null, Update returns before advancing
    /// time or rendering.
    /// </summary>
    public AF_SPRITE_DATA m_ResData;
    /// <summary>
    /// Texture loaded from the same folder as the data file using m_ResData.img_Name, put on the
    /// material by GetList_Render when m_isTextureReset is set.
    /// </summary>
    Texture m_ResTexture;

    public string m_visual_name = string.Empty;   // Ani Name 얻기
    /// <summary>
    /// Each *_back field holds the value last applied, so Update can tell when the public field
    /// beside it was edited, in the inspector or by code, and apply the edit once.
    /// </summary>
    string m_visual_name_back = string.Empty;
    public int m_visual_id;     //  Ani ID 얻기
    int m_visual_id_back;

    public bool m_isAutoUpdate = true;            // 자동 Update
    public bool m_isPause;          // Sprite 일시정지
    public bool m_isLoop = true;    // Ani 반복

    /// <summary>
    /// Set when a new animation is chosen; the next GetList_Render builds a new Mesh with triangles
    /// and clears the flag. It starts true so the first render builds a mesh.
    /// </summary>
    bool m_isMeshReset = true;
    /// <summary>
    /// Set by LoadSprite so the next render puts the new texture on the material.
    /// </summary>
    bool m_isTextureReset = true;
    bool m_isNGUI_back;

    public bool m_isNGUI;           // NGUI Element 적용
    /// <summary>
    /// Depth carried over when the AF_NGUI component is destroyed and added again.
    /// </summary>
    int m_depthNGUI;

    public string m_mesh_name = string.Empty;
    string m_mesh_name_back = string.Empty;

    /// <summary>
    /// Keys of the loaded file's animations, refilled by LoadSprite in dictionary enumeration
    /// order; the getters below return these lists themselves, not copies.
    /// </summary>
    List<int>    aniIds   = new List<int>();
    List<string> aniNames = new List<string>();


    /// <summary>
    /// Buffers cleared and refilled on every GetList_Render call, then copied into the mesh with
    /// ToArray.
    /// </summary>
    List<Vector3> _vertices = new List<Vector3>();
    List<Vector2> _uv = new List<Vector2>();
    List<int> _triangles = new List<int>();
    List<Color32> _colors = new List<Color32>();

    /// <summary>
    /// Playback time in seconds within the current animation; the frame number is FPS times this
    /// value.
    /// </summary>
    float m_dt;
    /// <summary>
    /// Animation being played, taken from m_ResData by SetVisual or SetVisualID.
    /// </summary>
    AF_SPRITE_DATA.ANIMATION m_nowAnimation;

    public AF_SPRITE_ANI()
    {

    }

    ~AF_SPRITE_ANI()
    {
    }

    public void SetAnimation(int _id)
    {
        // Resets pause and time first; the switch itself happens at the next Update, which sees
        // m_visual_id differ from m_visual_id_back.
        Init();
        m_visual_id = _id;
    }

    public void SetAnimation(string _name)
    {
        // Applied by SetVisual at the next Update, the same way the id overload is applied by
        // SetVisualID.
        Init();
        m_visual_name = _name;
    }

    public int GetVisualID()
    {
        return m_visual_id;
    }
    public string GetVisualName()
    {
        return m_visual_name;
    }

    public List<int> Get_AniIDs()
    {
        return aniIds;
    }
    public List<string> Get_AniNAMEs()
    {
        return aniNames;
    }

    public void SetSprite(string _path)
    {
        m_mesh_name = _path;
        // Loads at once instead of waiting for Update; LoadSprite then records the path in
        // m_mesh_name_back, so Update does not load it again.
        LoadSprite(m_mesh_name);
    }


    void Init()
    {
        m_isPause = false;
        m_dt = 0;
    }

    public virtual void Start()
    {
    }

    /// <summary>
    /// Order matters: the sprite is loaded before an animation is looked up in it, and the name is
    /// checked before the id. If both were edited, SetVisual syncs m_visual_id and its copy to the
    /// named animation, so the edited id is dropped. Rendering runs even when paused or with auto
    /// update off, so SetFrame or SetTime still reach the screen.
    /// </summary>
    public virtual void Update()
    {
        if (m_mesh_name_back != m_mesh_name) { LoadSprite(m_mesh_name); }

        if (m_isNGUI_back != m_isNGUI)
        {
            SetNgui(m_isNGUI);
        }

        if (m_visual_name_back != m_visual_name) { SetVisual(m_visual_name); }

        if (m_visual_id_back != m_visual_id) { SetVisualID(m_visual_id); }

        if (m_ResData == null) return;

        if (m_isAutoUpdate == true && m_isPause == false)
        {
            Update(Time.deltaTime);
        }

        GetList_Render(this);
    }

    public void LoadSprite(string _filePath)
    {
        // Resets time, removes the MeshFilter so the next render adds one with a fresh mesh, and
        // gives the Renderer a new material. For a resolved path such as a/b/c.x, the texture is
        // loaded from a/b/ plus img_Name. The animation key lists are then refilled and an
        // animation is chosen.
        Init();

        if (string.IsNullOrEmpty(_filePath)) return;

        DestroyImmediate(GetComponent<MeshFilter>());

        if (GetComponent<Renderer>() == null)
        {
            gameObject.AddComponent<MeshRenderer>();
        }

        // MeshRenderer에 따른 Materail, Shader 설정
        GetComponent<Renderer>().material = new Material(Shader.Find("Unlit/Transparent Colored"));

        _filePath = STM.I.PATH_SA_Path(_filePath);

        m_ResData = STM.I.GetResourct_Sprite(_filePath);


        if (m_ResData != null)
        {
            // 이미지 파일명
            string np = _filePath.Substring(0, _filePath.LastIndexOf("/") + 1)
                        + m_ResData.img_Name;

            m_ResTexture = STM.I.GetResourct_Texture(np);

            m_isTextureReset = true;
            aniIds.Clear();
            aniNames.Clear();
            foreach (int aniKey in m_ResData.animations_id.Keys)
            {
                aniIds.Add(aniKey);
            }
            foreach (string aniKey in m_ResData.animations_name.Keys)
            {
                aniNames.Add(aniKey);
            }

            // Id 0 means none chosen, and an id this file lacks can't be shown, so the first id
            // read from the file is used; this throws if the file has no animations.
            if (m_visual_id == 0 || !m_ResData.animations_id.ContainsKey(m_visual_id))
                m_visual_id = aniIds[0];
            // SetVisualID also sets m_isMeshReset and syncs the name and id copies, so Update does
            // not switch again.
            SetVisualID(m_visual_id);
        }
        m_mesh_name_back = m_mesh_name;
    }

    public bool IsEmpty()
    {
        return m_ResData == null;
    }

    /// <summary>
    /// Loads the sprite first if none is loaded. A lookup that throws is caught and leaves
    /// m_nowAnimation as it was; the public name and id fields and their copies are then set from
    /// m_nowAnimation, so they describe the animation actually held.
    /// </summary>
    bool SetVisualID(int id)
    {
        try
        {
            if (m_ResData == null) LoadSprite(m_mesh_name);

            if (m_ResData == null) return false;

            m_nowAnimation = m_ResData.animations_id[id];
        }
        catch
        {
        }

        m_visual_name_back = m_visual_name = m_nowAnimation.DESC;
        m_visual_id_back = m_visual_id = m_nowAnimation.ID;
        m_isMeshReset = true;

        return true;
    }

    /// <summary>
    /// Name-based version of SetVisualID, looking the animation up in animations_name, which keeps
    /// the first animation the parser found for each name.
    /// </summary>
    bool SetVisual(string name)
    {
        try
        {
            if (m_ResData == null) LoadSprite(m_mesh_name);

            if (m_ResData == null) return false;

            m_nowAnimation = m_ResData.animations_name[name];
        }
        catch
        {
        }

        m_visual_name_back = m_visual_name = m_nowAnimation.DESC;
        m_visual_id_back = m_visual_id = m_nowAnimation.ID;
        m_isMeshReset = true;

        return true;
    }

    // NGUI 사용시 Depth 조절
    public void SetDepth(int _depth)
    {
        // Kept in m_depthNGUI as well, so SetNgui reuses it if it creates the component again.
        m_depthNGUI = _depth;

        AF_NGUI nguiTmp = GetComponent<AF_NGUI>();

        if (nguiTmp != null)
        {
            nguiTmp.depth = m_depthNGUI;
        }
    }

    /// <summary>
    /// Reads the depth from any existing AF_NGUI before destroying it, so the component added for
    /// true keeps the same depth; false only removes it. Both branches leave the flag equal to its
    /// copy, which stops Update from calling again.
    /// </summary>
    void SetNgui(bool isNgui)
    {
        AF_NGUI af_ngui = GetComponent<AF_NGUI>();

        if (af_ngui != null)
        {
            m_depthNGUI = af_ngui.depth;
        }

        if (isNgui == true)
        {
            DestroyImmediate(af_ngui);
            gameObject.AddComponent<AF_NGUI>().depth = m_depthNGUI;
        }
        else
        {
            DestroyImmediate(af_ngui);
        }
        m_isNGUI_back = m_isNGUI = isNgui;
    }


    public Texture GetTexture()
    {
        return m_ResTexture;
    }

    // Ani Frame 배치(유니티 Frame)
    public void SetFrame(float frame)
    {
        Debug.logger.Log(m_nowAnimation);
        // Converts a frame number to seconds: frame 10 at 20 FPS gives m_dt 0.5.
        m_dt = frame / m_nowAnimation.FPS;
    }

    // 현재 Frame 정보 얻기
    public int GetFrameNum()
    {
        // Truncates: 20 FPS with m_dt 0.49 gives 9.8, returned as 9.
        return (int)(m_nowAnimation.FPS * m_dt);
    }

    // FPS 정보
    public int GetFps()
    {
        Debug.logger.Log(m_nowAnimation);
        // -1 signals that no animation is chosen.
        if (m_nowAnimation != null)
        {
            return m_nowAnimation.FPS;
        }
        return -1;
    }

    // FPS 세팅
    public int SetFps(int fps)
    {
        Debug.logger.Log(m_nowAnimation);
        if (m_nowAnimation != null)
        {
            // Writes into the ANIMATION object held by m_ResData, so the new rate stays with that
            // animation when it is chosen again from this data.
            m_nowAnimation.FPS = fps;
            return m_nowAnimation.FPS;
        }
        return -1;
    }

    //                   AF_Ani Update
    public bool Update(float dt)
    {
        // 일시정지
        if (m_isPause) return false;

        // FPS 설정이 0 이상이면 연산
        if (m_nowAnimation.FPS != 0)
        {
            // 애니 프레임 / 1프레임동안 도는 Animation = Animation 언제 끊나 계산
            float lastTime = m_nowAnimation.MAX_FRAME * 1f / m_nowAnimation.FPS;
            // 프레임동안 Animation이 재생이 다 된후 애니 완전종료하려면
            if (m_dt < lastTime && m_dt + dt >= lastTime && m_isLoop == false)
            {
                // Without looping, a step that would cross the end pauses playback, leaves m_dt
                // just before the end and returns false. With MAX_FRAME 30 at 20 FPS the end is
                // 1.5 s, so m_dt 1.4 plus dt 0.2 crosses it.
                m_isPause = true;       // 일시정지
                return false;
            }

            m_dt += dt;
            // Looping wraps the time: 1.4 + 0.2 = 1.6, and 1.6 % 1.5 leaves 0.1. With FPS 0 this
            // whole block is skipped and m_dt never advances.
            m_dt %= lastTime;
        }
        return true;
    }

    public bool SetTime(float dt)
    {
        // Sets seconds directly, with no wrap or pause check; GetList_Render still wraps the
        // resulting frame by MAX_FRAME.
        m_dt = dt;
        return true;
    }

    //                                    현재 Render해야하는 mesh 정보들 얻어오기
    public void GetList_Render(MonoBehaviour _mb)
    {
        // Frame number from time, e.g. 20 FPS times 0.1 s gives frame 2.0; the fractional part
        // feeds tick interpolation.
        GetList_Render(_mb, m_nowAnimation.FPS * m_dt);
    }

    public void GetList_Render(MonoBehaviour _mb, int KeyNum)
    {
        // Whole-frame entry point, forwarded as a float.
        GetList_Render(_mb, (float)KeyNum);
    }

    public void GetList_Render(MonoBehaviour _mb, float KeyNum)
    {
        if (m_ResData == null) return;

        // 리셋할 Texture or Texture가 null일 경우
        if (true == m_isTextureReset ||
            _mb.GetComponent<Renderer>().sharedMaterial.mainTexture == null)
        {
            try
            {
                // This also runs whenever the material has lost its texture, not only after a
                // load.
                _mb.GetComponent<Renderer>().sharedMaterial.mainTexture = GetTexture();
            }
            catch (IOException ex)
            {
                return;
            }
            m_isTextureReset = false;
        }

        if (m_nowAnimation == null) return;

        // Wraps the frame into the animation length, e.g. 33.5 with MAX_FRAME 30 gives 3.5;
        // MAX_FRAME 0 pins it to 0 instead of taking a modulo by zero.
        KeyNum = m_nowAnimation.MAX_FRAME == 0 ? 0 : KeyNum % m_nowAnimation.MAX_FRAME;

        float _f = KeyNum;

        _vertices.Clear();
        _uv.Clear();
        _triangles.Clear();
        _colors.Clear();

        for (int layer_i = 0; layer_i < m_nowAnimation.LAYER_ARRAY.Length; layer_i++)
        {
            int TagFRAME = m_nowAnimation.LAYER_ARRAY[layer_i].MODULE_INDEX;

            // A layer whose module id is missing from module_list, or which has no ticks, adds no
            // vertices at all.
            if (!m_ResData.module_list.ContainsKey(TagFRAME)) continue;
            if (m_nowAnimation.LAYER_ARRAY[layer_i].TICK_ARRAY == null) continue;

            int nowTick = 0;

            AF_SPRITE_DATA.TICK rateTick = null;
            AF_SPRITE_DATA.MODULE _module = m_ResData.module_list[TagFRAME];

            // Ticks are walked in array order until one starts after the current frame. rateTick
            // is set only when the frame lies between a tick flagged LINKNEXT and a later next
            // tick; the two are then blended and a frame animation may swap the module. Otherwise
            // rateTick stays null and the layer gets the placeholder quad below.
            for (; nowTick < m_nowAnimation.LAYER_ARRAY[layer_i].TICK_ARRAY.Length; nowTick++)
            {
                AF_SPRITE_DATA.TICK _tick = m_nowAnimation.LAYER_ARRAY[layer_i].TICK_ARRAY[nowTick];
                if (_tick.FRAME > _f)
                {
                    break;
                }

                float rateFrame = 0;
                if (_tick.LINKNEXT && nowTick + 1 < m_nowAnimation.LAYER_ARRAY[layer_i].TICK_ARRAY.Length)
                {
                    rateFrame = m_nowAnimation.LAYER_ARRAY[layer_i].TICK_ARRAY[nowTick + 1].FRAME - _tick.FRAME;
                }

                if (rateFrame > 0 && m_nowAnimation.LAYER_ARRAY[layer_i].TICK_ARRAY[nowTick + 1].FRAME > _f)
                {
                    rateTick = MiddleTick(_tick, m_nowAnimation.LAYER_ARRAY[layer_i].TICK_ARRAY[nowTick + 1], _f);
                    // The last argument counts whole frames since this tick started; FLOAT lifts
                    // values such as 2.999996 to 3 before the int cast.
                    Check_FrameAni(ref _module, rateTick, TagFRAME, (int)FLOAT(_f) - _tick.FRAME);
                    break;
                }
            }

            // Only layers whose module id divided by 10000 gives 1 get geometry: 10005 gives 1,
            // while 5 gives 0 and that layer adds nothing.
            int Layer_Type = TagFRAME / 10000;

            if (Layer_Type == 1)
            {
                var matrix = new SxMatrix();
                if (rateTick != null)
                {
                    var pos = new Vector2(rateTick.POS.x,
                                          rateTick.POS.y);

                    // The matrix takes the blended scale, rotation and flips; each corner then
                    // goes through Translate together with the blended position.
                    matrix.SetMatrix(rateTick.SCALE.x, rateTick.SCALE.y, rateTick.ROT,
                        rateTick.FLIP_X, rateTick.FLIP_Y);

                    if (m_nowAnimation.LAYER_ARRAY[layer_i].IS_TWIST)
                    {
                        // Corners are placed relative to the module pivot (CX, CY) with y pointing
                        // up. The L - L and T - T terms cancel, so the left-top corner is (-CX +
                        // LT.x, CY + LT.y) and the right-bottom corner is (R - L - CX + RB.x, -(B
                        // - T) + CY + RB.y). The blended offsets LT, RT, LB and RB move each
                        // corner on its own.
                        Vector3[] tmp = new Vector3[]{
                            matrix.Translate(pos, new Vector3(_module.L - _module.L - _module.CX + rateTick.LT.x,
                                 -(_module.T - _module.T - _module.CY - rateTick.LT.y), 0)),
                            matrix.Translate(pos, new Vector3(_module.R - _module.L - _module.CX + rateTick.RT.x ,
                                 -(_module.T - _module.T - _module.CY - rateTick.RT.y), 0)),
                             matrix.Translate(pos, new Vector3(_module.L - _module.L - _module.CX + rateTick.LB.x,
                                 -(_module.B - _module.T - _module.CY - rateTick.LB.y), 0)),
                            matrix.Translate(pos, new Vector3(_module.R  - _module.L - _module.CX + rateTick.RB.x,
                                -(_module.B - _module.T - _module.CY - rateTick.RB.y),0)),
                        };
                        // The centre is the mean of the four moved corners. The eight vertices LB,
                        // LT, C, RT, LB, C, RB, RT are split into four triangles that meet at the
                        // centre.
                        Vector3 center = new Vector3((tmp[0].x + tmp[1].x + tmp[2].x + tmp[3].x) / 4f,
                                                     (tmp[0].y + tmp[1].y + tmp[2].y + tmp[3].y) / 4f,
                                                     (0));
                        _vertices.Add(tmp[2]);
                        _vertices.Add(tmp[0]);
                        _vertices.Add(center);

                        _vertices.Add(tmp[1]);
                        _vertices.Add(tmp[2]);
                        _vertices.Add(center);

                        _vertices.Add(tmp[3]);
                        _vertices.Add(tmp[1]);


                    }
                    else
                    {
                        // Same corner formulas as the twisted case, emitted as one quad in LT, RT,
                        // LB, RB order.
                        _vertices.Add(matrix.Translate(pos,
                            new Vector3(_module.L - _module.L - _module.CX + rateTick.LT.x, -(_module.T - _module.T - _module.CY - rateTick.LT.y),
                                0)));
                        _vertices.Add(matrix.Translate(pos,
                            new Vector3(_module.R - _module.L - _module.CX + rateTick.RT.x,
                                -(_module.T - _module.T - _module.CY - rateTick.RT.y), 0)));
                        _vertices.Add(matrix.Translate(pos,
                            new Vector3(_module.L - _module.L - _module.CX + rateTick.LB.x,
                                -(_module.B - _module.T - _module.CY - rateTick.LB.y), 0)));
                        _vertices.Add(matrix.Translate(pos,
                            new Vector3(_module.R - _module.L - _module.CX + rateTick.RB.x,
                                -(_module.B - _module.T - _module.CY - rateTick.RB.y), 0)));

                    }
                }
                else
                {

                    // Without a blended tick the layer still adds the same vertex count, so
                    // triangle indices stay valid. The quad has zero size except on a mesh reset,
                    // when its corners sit 0.001 apart.
                    float _adjust = m_isMeshReset ? 0.001f : 0;

                    if (m_nowAnimation.LAYER_ARRAY[layer_i].IS_TWIST)
                    {
                        _vertices.Add(new Vector3(-_adjust, -_adjust, 0));
                        _vertices.Add(new Vector3(-_adjust, _adjust, 0));
                        _vertices.Add(new Vector3(0, 0, 0));

                        _vertices.Add(new Vector3(_adjust, _adjust, 0));
                        _vertices.Add(new Vector3(-_adjust, -_adjust, 0));
                        _vertices.Add(new Vector3(0, 0, 0));

                        _vertices.Add(new Vector3(_adjust, -_adjust, 0));
                        _vertices.Add(new Vector3(_adjust, _adjust, 0));

                    }
                    else
                    {
                        _vertices.Add(new Vector3(0, _adjust, 0));
                        _vertices.Add(new Vector3(_adjust, _adjust, 0));
                        _vertices.Add(new Vector3(0, 0, 0));
                        _vertices.Add(new Vector3(_adjust, 0, 0));

                    }
                }

                // Transparent white when there is no blended tick, so the placeholder is not seen.
                Color32 color = rateTick == null ? new Color32(255, 255, 255, 0) : rateTick.COLOR;

                if (m_nowAnimation.LAYER_ARRAY[layer_i].IS_TWIST)
                {
                    _colors.Add(color);
                    _colors.Add(color);
                    _colors.Add(color);

                    _colors.Add(color);
                    _colors.Add(color);
                    _colors.Add(color);

                    _colors.Add(color);
                    _colors.Add(color);
                }
                else
                {
                    _colors.Add(color);
                    _colors.Add(color);
                    _colors.Add(color);
                    _colors.Add(color);
                }

                // Uv follow this render's module, which a frame animation may switch; triangles
                // are set on the mesh only on a reset, so between resets the vertex count must
                // stay the same or the old triangles no longer match.
                if (m_nowAnimation.LAYER_ARRAY[layer_i].IS_TWIST)
                {
                    // Module pixel rect to texture coordinates with V flipped: L 64 over width 256
                    // gives U 0.25, and T 0 over height 128 gives V 1.
                    Vector2[] uv = new Vector2[]{
                        new Vector2( _module.L  / m_ResData.img_Width,1 - (_module.T / m_ResData.img_Height)),
                        new Vector2( _module.R  / m_ResData.img_Width , 1 - (_module.T / m_ResData.img_Height)),
                        new Vector2( _module.L  / m_ResData.img_Width, 1- (_module.B / m_ResData.img_Height)),
                        new Vector2( _module.R  / m_ResData.img_Width , 1 - (_module.B / m_ResData.img_Height)),
                    };
                    // Midpoint of the LT and RB uv, matching the vertex centre.
                    Vector2 center = (uv[0] + uv[3]) /2;
                    _uv.Add(uv[2]);
                    _uv.Add(uv[0]);
                    _uv.Add(center);

                    _uv.Add(uv[1]);
                    _uv.Add(uv[2]);
                    _uv.Add(center);

                    _uv.Add(uv[3]);
                    _uv.Add(uv[1]);
                    // First vertex index of this layer. Plain layers add 6 indices per 4 vertices
                    // and twisted ones 12 per 8, so count / 6 * 4 equals the vertices so far; one
                    // plain and one twisted layer give 18 indices and 12 vertices.
                    int ii = _triangles.Count / 6 * 4;

                    // With the vertex order above these form (LB, LT, C), (C, LT, RT), (LB, C, RB)
                    // and (RB, C, RT).
                    _triangles.Add(ii);
                    _triangles.Add(ii + 1);
                    _triangles.Add(ii + 2);

                    _triangles.Add(ii + 2);
                    _triangles.Add(ii + 1);
                    _triangles.Add(ii + 3);

                    _triangles.Add(ii + 4);
                    _triangles.Add(ii + 5);
                    _triangles.Add(ii + 6);

                    _triangles.Add(ii + 6);
                    _triangles.Add(ii + 5);
                    _triangles.Add(ii + 7);
                }
                else
                {
                    _uv.Add(new Vector2(_module.L / m_ResData.img_Width, 1 - (_module.T / m_ResData.img_Height)));
                    _uv.Add(new Vector2(_module.R / m_ResData.img_Width, 1 - (_module.T / m_ResData.img_Height)));
                    _uv.Add(new Vector2(_module.L / m_ResData.img_Width, 1 - (_module.B / m_ResData.img_Height)));
                    _uv.Add(new Vector2(_module.R / m_ResData.img_Width, 1 - (_module.B / m_ResData.img_Height)));

                    int ii = _triangles.Count / 6 * 4;

                    // Two triangles per quad: (LT, RT, LB) and (LB, RT, RB).
                    _triangles.Add(ii);
                    _triangles.Add(ii + 1);
                    _triangles.Add(ii + 2);

                    _triangles.Add(ii + 2);
                    _triangles.Add(ii + 1);
                    _triangles.Add(ii + 3);
                }
            }

        }

        // Adds back a MeshFilter that LoadSprite removed.
        if (_mb.GetComponent<MeshFilter>() == null)
        {
            _mb.gameObject.AddComponent<MeshFilter>();
        }
        var mesh = _mb.GetComponent<MeshFilter>().sharedMesh;

        // Between resets the existing sharedMesh is reused and its vertices, colours and uv
        // overwritten; only a reset gives a new Mesh.
        if (m_isMeshReset || mesh == null)
        {
            mesh = new Mesh();
        }

        mesh.vertices = _vertices.ToArray();
        mesh.colors32 = _colors.ToArray();
        mesh.uv = _uv.ToArray();
        if (m_isMeshReset == true)
        {
            // Triangles, normals and bounds are set only here, so they stay as they were at the
            // last reset until the next animation change.
            mesh.triangles = _triangles.ToArray();

            mesh.name = "Plane";
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            mesh.Optimize();

            if (_mb.GetComponent<MeshFilter>() == null)
            {
                _mb.gameObject.AddComponent<MeshFilter>();
            }
            _mb.GetComponent<MeshFilter>().mesh = mesh;


            if (_mb.GetComponent<MeshRenderer>() == null)
            {
                _mb.gameObject.AddComponent<MeshRenderer>();
            }

            m_isMeshReset = false;
        }

    }

    // 짧은 기간에 Update Frame 처러(프레임 별 Frame 누락 처리)
    private void Check_FrameAni(ref AF_SPRITE_DATA.MODULE _module, AF_SPRITE_DATA.TICK rateTick, int _id, int _overFrame)
    {
        if (rateTick == null) return;
        // TagFRAME packs three decimal groups: 1004002 gives type1 1, type2 4 and type3 2.
        int type1 = rateTick.TagFRAME / 1000000;	//1:step 2:left    3:pingpong
        int type2 = rateTick.TagFRAME / 1000 % 1000;
        int type3 = rateTick.TagFRAME % 1000;

        int tag_frame = 0;
        if (type1 > 0 && type2 > 0 && type3 > 0)
        {
            switch (type1)
            {
                case 1:
                    // With 1004002 and _overFrame 5, case 1 gives 5 / 2 % 4 = 2, case 2 gives 3 -
                    // 2 = 1, and case 3 gives 5 / 2 % 6 = 2. Any group at 0 leaves tag_frame 0 and
                    // the module unchanged.
                    tag_frame = _overFrame / type3 % type2;
                    break;
                case 2:
                    tag_frame = (type2 - 1) - _overFrame / type3 % type2;
                    break;
                case 3:
                    tag_frame = _overFrame / type3 % (type2 * 2 - 2);
                    // Folds the back half of the cycle: with type2 4, steps 4 and 5 map to 2 and
                    // 1.
                    if (tag_frame >= type2) tag_frame = type2 * 2 - tag_frame - 2;
                    break;
            }
        }

        // tag_frame counts modules after _id in module_list's enumeration order, so 2 takes the
        // second key after _id. If too few follow, _module keeps the layer's own module.
        if (tag_frame > 0)
        {
            bool noneCheck = false;
            foreach (int a in m_ResData.module_list.Keys)
            {
                if (noneCheck)
                {
                    tag_frame--;
                    if (tag_frame <= 0)
                    {
                        _module = m_ResData.module_list[a];
                        break;
                    }
                }
                else if (_id == a)
                {
                    noneCheck = true;
                }
            }
        }
    }

    // _run 시간대의 Animation
    public AF_SPRITE_DATA.TICK MiddleTick(AF_SPRITE_DATA.TICK tickA, AF_SPRITE_DATA.TICK tickB, float frame)
    {
        AF_SPRITE_DATA.TICK tick = new AF_SPRITE_DATA.TICK();
        // Linear blend: tickA at frame 10, tickB at 20 and frame 15 give _rate 0.5. The caller
        // only passes a tickB that starts later than tickA.
        float _rate = (frame - tickA.FRAME) / (tickB.FRAME - tickA.FRAME);

        tick.TICK_TYPE = tickA.TICK_TYPE;
        tick.FRAME = (int)frame;
        tick.LINKNEXT = true;
        tick.POS.x = tickA.POS.x + (tickB.POS.x - tickA.POS.x) * _rate;
        tick.POS.y = tickA.POS.y + (tickB.POS.y - tickA.POS.y) * _rate;
        tick.SCALE.x = tickA.SCALE.x + (tickB.SCALE.x - tickA.SCALE.x) * _rate;
        tick.SCALE.y = tickA.SCALE.y + (tickB.SCALE.y - tickA.SCALE.y) * _rate;
        // Flips, blend and TagFRAME are copied from tickA rather than blended.
        tick.FLIP_X = tickA.FLIP_X;
        tick.FLIP_Y = tickA.FLIP_Y;
        tick.ROT = tickA.ROT + (tickB.ROT - tickA.ROT) * _rate;
        tick.BLEND = tickA.BLEND;
        // Colour bytes are truncated after blending, e.g. 0 to 255 at rate 0.5 gives 127.
        tick.COLOR.a = (byte)(tickA.COLOR.a + (tickB.COLOR.a - tickA.COLOR.a) * _rate);
        tick.COLOR.r = (byte)(tickA.COLOR.r + (tickB.COLOR.r - tickA.COLOR.r) * _rate);
        tick.COLOR.g = (byte)(tickA.COLOR.g + (tickB.COLOR.g - tickA.COLOR.g) * _rate);
        tick.COLOR.b = (byte)(tickA.COLOR.b + (tickB.COLOR.b - tickA.COLOR.b) * _rate);
        tick.TagFRAME = tickA.TagFRAME;
        tick.LT.x = tickA.LT.x + (tickB.LT.x - tickA.LT.x) * _rate;
        tick.LT.y = tickA.LT.y + (tickB.LT.y - tickA.LT.y) * _rate;
        tick.RT.x = tickA.RT.x + (tickB.RT.x - tickA.RT.x) * _rate;
        tick.RT.y = tickA.RT.y + (tickB.RT.y - tickA.RT.y) * _rate;
        tick.LB.x = tickA.LB.x + (tickB.LB.x - tickA.LB.x) * _rate;
        tick.LB.y = tickA.LB.y + (tickB.LB.y - tickA.LB.y) * _rate;
        tick.RB.x = tickA.RB.x + (tickB.RB.x - tickA.RB.x) * _rate;
        tick.RB.y = tickA.RB.y + (tickB.RB.y - tickA.RB.y) * _rate;
        return tick;
    }

    public float FLOAT(float Num)
    {
        // Moves the value 0.00001 away from zero, then truncates to four decimals: 2.999996
        // becomes 3.0 and 2.5 stays 2.5, so int casts of nearly whole frames do not fall one
        // short.
        return ((long)((Num + (Num < 0 ? -0.00001 : 0.00001)) * 10000.0)) / 10000.0f;
    }

    public float GetTime()
    {
        return m_dt;
    }
}
