using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ENUM_GROUP;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The game's central manager: shortcuts to the player's data, the item catalogue, the save files
/// in the documents folder, the shared server-error handler and the UI input lock.
/// A plain class, not a component: its one instance is made by the static initialiser, so it
/// exists before the first scene script runs. Coroutine work runs on GameManager
/// (GetManager().StartCoroutine).
/// </summary>
public class AManager
{
    public static AManager instance = new AManager();

    #region Save file names (in the documents folder)
    public const string CINEMALEVEL_PATH = "cinemalevel.txt";
    public const string MISSION_PATH = "mission.txt";
    public const string BASIC_PATH = "basic.txt";
    public const string MANSLIST_PATH = "manslist.txt";
    public const string OPTION_PATH = "option.txt";
    public const string PATCH_PATH = "patch.txt";         // Patch_UI deletes "patch.txt" by name
    public const string NORMALITEM_PATH = "normalitem.txt";
    public const string PARTSITEM_PATH = "partsitem.txt";
    public const string LOGIN_PATH = "login.txt";
    #endregion

    #region Item id ranges: the hundreds digit is the type (ids below 100 are normal items)
    public const int HairStart = 100, HairEnd = 199;
    public const int FaceStart = 200, FaceEnd = 299;
    public const int TopStart = 300, TopEnd = 399;
    public const int BottomStart = 400, BottomEnd = 499;
    public const int ShoesStart = 500, ShoesEnd = 599;
    public const int LeftHandStart = 700, LeftHandEnd = 799;
    public const int RightHandStart = 800, RightHnadEnd = 899;
    public const int HairAccessoryStart = 900, HairAccessoryEnd = 999;
    public const int NormalItemStart = 1, NormalItemEnd = 99;
    #endregion

    #region Hidden (encrypted) tables
    // The code names no resource for these tables; these are the names the loaders look for.
    // When the resource is missing, or esCrypto cannot open it, the table stays empty.
    public const string SHOP_TABLE = "Text/Base/ShopTable";
    public const string TUTORIAL_DATA_TABLE = "Text/Base/TutorialData";
    public const string TUTORIAL_RANGE_TABLE = "Text/Base/TutorialRange";
    // The chapter ranges are the per-target bundles DataTarget.SetPenCost also reads.
    public const string CHAPTER_RANGE_FILE = "Text/Chapter Range_";
    #endregion

    #region Static state
    /// <summary>The common UI text table; DataManager (and Title) load it. Null until loaded.</summary>
    public static JObject commonText;

    /// <summary>AES key and IV for AES.cs. The code holds no value for them; none is made.</summary>
    public static string CRYPTO_KEY;
    public static string CRYPTO_IV;

    /// <summary>The HTTP authorization header Server_Manager sends (no value in the code).</summary>
    public static string Authorization = string.Empty;

    /// <summary>Patch base URL, set from the server's table_url.</summary>
    public static string url = string.Empty;
    public static bool NETWORK_MODE;
    public static string NETWORK_NAME = string.Empty;
    public static string eMail = string.Empty;

    /// <summary>Set while the back button is handled.</summary>
    public static bool isEscButton;
    /// <summary>Set by the SDK login while it waits; cleared by Server_ErrorMsg and GoTitle.</summary>
    public static bool isReading;

    /// <summary>
    /// The inventory cap that extensions may not pass. The code holds no value for it, so there
    /// is no cap unless one is set.
    /// </summary>
    public static int invenLimit = int.MaxValue;

    /// <summary>The last attendance reply (nothing until one is received).</summary>
    public static AttendanceInfo checkattendane = new AttendanceInfo();

    /// <summary>The whole shop table keyed by item id string; empty until loaded.</summary>
    public static JObject TotalShopDbJObject = new JObject();
    /// <summary>Catalogue parts per type, keyed by global item id.</summary>
    public static IDictionary<ITEMTYPE, IDictionary<int, PartsSlotInfo>> mapShopParts = new Dictionary<ITEMTYPE, IDictionary<int, PartsSlotInfo>>();
    /// <summary>Catalogue parts per type and style (the shop view).</summary>
    public static IDictionary<ITEMTYPE, IDictionary<PARTS_STYLE, List<PartsSlotInfo>>> mapPartsSort = new Dictionary<ITEMTYPE, IDictionary<PARTS_STYLE, List<PartsSlotInfo>>>();
    /// <summary>Owned parts per type and style (the inventory view); filled by UserInfomation_PartsItem.</summary>
    public static Dictionary<ITEMTYPE, Dictionary<PARTS_STYLE, List<PartsSlotInfo>>> mapInvenPartsSort = new Dictionary<ITEMTYPE, Dictionary<PARTS_STYLE, List<PartsSlotInfo>>>();
    /// <summary>Catalogue normal items ([ETC]); ContainsKey(ETC) means the shop data is loaded.</summary>
    public static IDictionary<ITEMTYPE, List<ItemSlotInfo>> mapItemlist = new Dictionary<ITEMTYPE, List<ItemSlotInfo>>();
    /// <summary>Catalogue in-app packs ([INAPP]).</summary>
    public static IDictionary<ITEMTYPE, List<ChargeSlotInfo>> mapInappList = new Dictionary<ITEMTYPE, List<ChargeSlotInfo>>();

    /// <summary>Item type of every catalogue row, as the table gives it.</summary>
    static readonly Dictionary<int, ITEMTYPE> catalogueTypes = new Dictionary<int, ITEMTYPE>();

    static readonly ITEMTYPE[] partsTypes = new ITEMTYPE[]
    {
        ITEMTYPE.HAIR, ITEMTYPE.FACE, ITEMTYPE.TOPS, ITEMTYPE.BOTTOM, ITEMTYPE.SHOES,
        ITEMTYPE.HAIRACCESSORY, ITEMTYPE.LEFT_HAND, ITEMTYPE.RIGHT_HAND
    };
    #endregion

    #region Instance state
    /// <summary>The account's server uid (not basic.id).</summary>
    public string uid = string.Empty;

    JObject chapterRange = new JObject();
    JObject tutorialData;
    JObject tutorialRange;
    #endregion

    /// <summary>The persistent GameManager; null before its Awake.</summary>
    public static GameManager GetManager()
    {
        return GameManager.Instance;
    }

    #region Shortcuts to the player's data
    static UserInfomation Userinfo
    {
        get
        {
            GameManager manager = GetManager();
            return manager == null ? null : manager.Userinfo;
        }
    }

    public UserInfomation_BasicInfo basic
    {
        get { return Userinfo == null ? null : Userinfo.basic; }
    }

    public UserInfomation_PartsItem partsitem
    {
        get { return Userinfo == null ? null : Userinfo.partsitems; }
    }

    public UserInfomation_NormalItem normalitem
    {
        get { return Userinfo == null ? null : Userinfo.normalitems; }
    }

    public UserInfomation_CinemaLevel cinemaLevel
    {
        get { return Userinfo == null ? null : Userinfo.cinemalevel; }
    }

    /// <summary>The cinema level of the current target (a copy; write it back to cinemaLevel.Level).</summary>
    public UserInfomation_CinemaLevel.Cinmelevel targetLevel
    {
        get
        {
            UserInfomation info = Userinfo;
            UserInfomation_CinemaLevel.Cinmelevel level = new UserInfomation_CinemaLevel.Cinmelevel();
            if (info != null && info.basic != null && info.cinemalevel != null && info.cinemalevel.Level != null)
            {
                info.cinemalevel.Level.TryGetValue(info.basic.target, out level);
            }
            return level;
        }
    }

    /// <summary>The mission check list of the current target.</summary>
    public UserInfomation_Mission.CheckMission getMission
    {
        get
        {
            UserInfomation info = Userinfo;
            UserInfomation_Mission.CheckMission check = new UserInfomation_Mission.CheckMission();
            if (info != null && info.basic != null && info.mission != null)
            {
                info.mission.CheckList.TryGetValue(info.basic.target, out check);
            }
            return check;
        }
    }

    /// <summary>Saves the cinema level and returns its JSON (sent as "cinema").</summary>
    public string Cinema_Serialize()
    {
        return JsonSerialize<UserInfomation_CinemaLevel>(GetManager().Userinfo.cinemalevel, CINEMALEVEL_PATH);
    }

    /// <summary>Part ids joined with ",", as the server sends them back.</summary>
    public string ListToString(List<int> list)
    {
        if (list == null)
        {
            return string.Empty;
        }
        return string.Join(",", list);
    }
    #endregion

    #region Common text
    /// <summary>
    /// The UI text with this id from commonText; an empty string when the table is not loaded or
    /// has no such entry.
    /// </summary>
    public string get_CommonText(int id)
    {
        if (commonText == null)
        {
            return string.Empty;
        }
        JToken entry = commonText[id.ToString()];
        if (entry == null)
        {
            return string.Empty;
        }
        if (entry.Type == JTokenType.Object)
        {
            // A row with fields: its text field, else its first text value.
            JToken text = entry["text"];
            if (text != null && text.Type != JTokenType.Null)
            {
                return text.ToString();
            }
            foreach (JProperty field in ((JObject)entry).Properties())
            {
                if (field.Value.Type == JTokenType.String)
                {
                    return field.Value.ToString();
                }
            }
            return string.Empty;
        }
        if (entry.Type == JTokenType.Null)
        {
            return string.Empty;
        }
        return entry.ToString();
    }

    public string get_CommonText(COMMON_TEXT id)
    {
        return get_CommonText((int)id);
    }
    #endregion

    #region Input lock
    /// <summary>Locks UI input for sec seconds (GameManager.systemCameraLock).</summary>
    public void cameraColliderDelay(float sec)
    {
        GameManager manager = GetManager();
        if (manager == null || manager.systemUICamera == null)
        {
            return;
        }
        manager.StartCoroutine(manager.systemCameraLock(sec));
    }

    /// <summary>The same lock, used by the login and registration screens.</summary>
    public void SystemCam_Lock(float sec)
    {
        cameraColliderDelay(sec);
    }
    #endregion

    #region Server errors, reconnect, title
    /// <summary>
    /// The shared handler every screen's Event passes the messages it does not handle to. Server
    /// errors open a popup (most return to the title; maintenance and a duplicate login quit),
    /// socket states set the status icon, anything else is only logged.
    /// </summary>
    public void Server_ErrorMsg(MSG_TYPE _msg_type, object _msg)
    {
        Debug.Log("Server_ErrorMsg : " + _msg_type + " / " + (_msg == null ? string.Empty : _msg.ToString()));

        isReading = false;
        GameManager manager = GetManager();
        EventDelegate onOK = null;
        string msg = string.Empty;

        switch (_msg_type)
        {
            case MSG_TYPE.SERVER_MSG_BAD_CHUNK:
            case MSG_TYPE.SERVER_MSG_TYPE_NOT_FOUND:
            case MSG_TYPE.SERVER_MSG_EMPTY_PACKET:
            case MSG_TYPE.SERVER_MSG_SERVER_BUSY:
            case MSG_TYPE.SERVER_MSG_BLOCK_USER:
            case MSG_TYPE.SERVER_MSG_FAIL:
            case MSG_TYPE.SERVER_MSG_LOGIN_FIRST:
            case MSG_TYPE.SERVER_MSG_REQ_INVALID_VAL:
            case MSG_TYPE.SERVER_MSG_LOG_OUT_FIRST:
            case MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL:
            case MSG_TYPE.SERVER_MSG_NO_PUSH_ID:
            case MSG_TYPE.SERVER_MSG_NO_OS_TYPE:
            case MSG_TYPE.SERVER_MSG_NO_TASK_PERMISSION:
            case MSG_TYPE.SERVER_MSG_SOCIAL_TOKENS_EXPIRE:
            case MSG_TYPE.NONE:
            case MSG_TYPE.SERVER_ALERT:
                EndLoadingCover();
                onOK = new EventDelegate(GoTitle);
                PopupManager.instance.AddPopup(get_CommonText(223), _msg_type.ToString(), POPUPTYPE.OK, onOK);
                break;

            case MSG_TYPE.SERVER_MSG_DB_MAINTENANCE:
                EndLoadingCover();
                MSG_paser paser = _msg as MSG_paser;
                msg = paser == null ? string.Empty : paser.NextTocken();
                if (manager != null)
                {
                    onOK = new EventDelegate(manager.Quit);
                }
                PopupManager.instance.AddPopup(get_CommonText(223), msg, POPUPTYPE.OK, onOK);
                break;

            case MSG_TYPE.SERVER_MSG_DUPLICATE_LOGIN:
                EndLoadingCover();
                if (manager != null)
                {
                    onOK = new EventDelegate(manager.Quit);
                }
                PopupManager.instance.AddPopup(get_CommonText(223), get_CommonText(464), POPUPTYPE.OK, onOK);
                break;

            case MSG_TYPE.SERVER_MSG_NOT_FOUND_ID:
            case MSG_TYPE.SERVER_MSG_PASSWORD_WRONG:
                EndLoadingCover();
                msg = get_CommonText(_msg_type == MSG_TYPE.SERVER_MSG_NOT_FOUND_ID ? 353 : 131);
                PopupManager.instance.AddPopup(get_CommonText(223), msg, POPUPTYPE.OK, null);
                break;

            case MSG_TYPE.SOCKET_DISCONNECT:
            case MSG_TYPE.SOCKET_CONNECTING:
            case MSG_TYPE.SOCKET_CONNECTED:
                if (ScreenManager.Instance != null)
                {
                    ScreenManager.Instance.SetErrorIcon(_msg_type);
                }
                break;

            // Net_ST follows every ERR with CONNECT_BREAK and every bad chunk with DETECT_HACKING;
            // the error itself has already been handled above.
            case MSG_TYPE.CONNECT_BREAK:
            case MSG_TYPE.DETECT_HACKING:
                break;

            default:
                Debug.LogWarning("Server_ErrorMsg : message not handled by this screen : " + _msg_type);
                break;
        }
    }

    static void EndLoadingCover()
    {
        ScreenManager screen = ScreenManager.Instance;
        if (screen != null && screen.panelObj != null && screen.panelObj.activeInHierarchy)
        {
            screen.EndLoading();
        }
    }

    /// <summary>Back to the title after a fatal server error: a fresh scene stack, then TITLE.</summary>
    public void GoTitle()
    {
        isReading = false;
        isEscButton = false;

        GameManager manager = GetManager();
        if (manager == null)
        {
            return;
        }
        if (manager.SceneStack != null)
        {
            manager.SceneStack.Clear();
        }
        if (Net_ST.I.Get_State() == SOCKET_STATE.DISCONNECT)
        {
            manager.Connect();
        }
        manager.ChangeScene(SCENE_NAME.TITLE);
    }

    /// <summary>
    /// Makes sure the socket is connected before a save: connects again when it is down and waits
    /// (at most 10 s of game time) while it is connecting.
    /// </summary>
    public IEnumerator ReConnect()
    {
        GameManager manager = GetManager();
        if (manager == null || Net_ST.I.Get_State() == SOCKET_STATE.CONNECTED)
        {
            yield break;
        }

        if (Net_ST.I.Get_State() == SOCKET_STATE.DISCONNECT)
        {
            manager.Connect();
            yield return null;
        }

        float waited = 0f;
        while (Net_ST.I.Get_State() == SOCKET_STATE.CONNECTING && waited < 10f)
        {
            waited += Time.deltaTime;
            yield return null;
        }
        Debug.Log("ReConnect : " + Net_ST.I.Get_State());
    }
    #endregion

    #region Documents folder and JSON saves
    /// <summary>
    /// The documents folder the patcher downloads into and the saves live in (the same rule as
    /// Patch_Manager.getPathForDocumentsFile); created when missing.
    /// </summary>
    public static string DocumentsFolder()
    {
        string path;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
            path = path.Substring(0, path.LastIndexOf('/'));
            path = Path.Combine(path, "Documents");
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            path = Application.persistentDataPath;
            path = path.Substring(0, path.LastIndexOf('/'));
            path += "/files/";
        }
        else
        {
            path = Application.dataPath + "/BundleData/";
        }

        try
        {
            Directory.CreateDirectory(path);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Documents folder " + path + " : " + e.Message);
        }
        return path;
    }

    /// <summary>The file-system path of a file in the documents folder (for System.IO).</summary>
    public static string getPathForDocumentsFile_2(string filename)
    {
        return Path.Combine(DocumentsFolder(), filename);
    }

    /// <summary>
    /// The same file as getPathForDocumentsFile_2, in the form handed to WWW: a file:// URL on
    /// iOS, the plain path elsewhere (several callers also pass it to File.Exists).
    /// </summary>
    public static string getPathForDocumentsFile(string filename)
    {
        string path = getPathForDocumentsFile_2(filename);
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return "file://" + path;
        }
        return path;
    }

    /// <summary>
    /// Returns data as indented JSON; with a path, also writes it to that file in the documents
    /// folder (as Option_Model.JsonSerialize does).
    /// </summary>
    public static string JsonSerialize<T>(T _data, string path = null)
    {
        if (!string.IsNullOrEmpty(path))
        {
            using (StreamWriter sw = File.CreateText(getPathForDocumentsFile_2(path)))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(sw, _data);
            }
        }
        return JsonConvert.SerializeObject(_data, Formatting.Indented);
    }

    /// <summary>Reads a JSON save from the documents folder; default(T) when there is no such file.</summary>
    public static T JsonDeserializeObject<T>(string path)
    {
        string file = Path.IsPathRooted(path) ? path : getPathForDocumentsFile_2(path);
        if (!File.Exists(file))
        {
            return default(T);
        }
        string jsonStr = File.ReadAllText(file, new UTF8Encoding());
        return JsonConvert.DeserializeObject<T>(jsonStr);
    }

    /// <summary>Unzips a downloaded patch archive into destDir.</summary>
    public void DeCompression(string zipPath, string destDir)
    {
        Directory.CreateDirectory(destDir);
        FastZip zip = new FastZip();
        zip.ExtractZip(zipPath, destDir, null);
    }
    #endregion

    #region Catalogue
    /// <summary>
    /// Loads the shop table (a hidden resource). When it is missing or cannot be opened the
    /// catalogue stays empty, with its type keys present, and the game goes on.
    /// </summary>
    public IEnumerator LoadShopData()
    {
        LoadShopData(ReadHiddenTable(SHOP_TABLE));
        yield return null;
    }

    /// <summary>
    /// Fills TotalShopDbJObject and the catalogue maps from the shop table: one row per item,
    /// keyed by item id. Fields read: "name", "description", "icon", "pricetype" ("money" or a
    /// PRICETYPE name), "price", "sell_price", "add", "shop" (on sale, default true), "itemtype"
    /// (an ITEMTYPE name, else the id range decides); for parts also "style" (PARTS_STYLE),
    /// "stat" (USERSTATE of the bonus), "tex1", "tex2", "texture", "bundle", "preview".
    /// Parts go to mapShopParts and mapPartsSort, ETC rows to mapItemlist[ETC] (in table order),
    /// INAPP rows to mapInappList[INAPP] (jewelry = "add"). A null table gives the empty catalogue.
    /// </summary>
    public void LoadShopData(JObject table)
    {
        TotalShopDbJObject = table ?? new JObject();
        catalogueTypes.Clear();
        mapShopParts.Clear();
        mapPartsSort.Clear();
        mapItemlist.Clear();
        mapInappList.Clear();

        Array styles = Enum.GetValues(typeof(PARTS_STYLE));
        for (int i = 0; i < partsTypes.Length; i++)
        {
            ITEMTYPE type = partsTypes[i];
            mapShopParts[type] = new Dictionary<int, PartsSlotInfo>();
            IDictionary<PARTS_STYLE, List<PartsSlotInfo>> sort = new Dictionary<PARTS_STYLE, List<PartsSlotInfo>>();
            if (!mapInvenPartsSort.ContainsKey(type))
            {
                mapInvenPartsSort.Add(type, new Dictionary<PARTS_STYLE, List<PartsSlotInfo>>());
            }
            foreach (PARTS_STYLE style in styles)
            {
                sort[style] = new List<PartsSlotInfo>();
                if (!mapInvenPartsSort[type].ContainsKey(style))
                {
                    mapInvenPartsSort[type].Add(style, new List<PartsSlotInfo>());
                }
            }
            mapPartsSort[type] = sort;
        }
        mapItemlist[ITEMTYPE.ETC] = new List<ItemSlotInfo>();
        mapInappList[ITEMTYPE.INAPP] = new List<ChargeSlotInfo>();

        foreach (JProperty property in TotalShopDbJObject.Properties())
        {
            int idx;
            JObject row = property.Value as JObject;
            if (row == null || !int.TryParse(property.Name, out idx))
            {
                continue;
            }

            ITEMTYPE type = TypeByRange(idx);
            ITEMTYPE named;
            string typeName = Field(row, "itemtype");
            if (!string.IsNullOrEmpty(typeName) && Enum.TryParse<ITEMTYPE>(typeName.ToUpper(), out named))
            {
                type = named;
            }
            catalogueTypes[idx] = type;

            if (mapShopParts.ContainsKey(type))
            {
                PartsSlotInfo parts = ReadParts(idx, type, row);
                mapShopParts[type][idx] = parts;
                mapPartsSort[type][parts.Style.itemstyle].Add(parts);
            }
            else if (type == ITEMTYPE.ETC)
            {
                List<ItemSlotInfo> list = mapItemlist[ITEMTYPE.ETC];
                list.Add(new ItemSlotInfo(idx, 0, Field(row, "name"), Field(row, "description"), Field(row, "icon"),
                    Field(row, "price"), Field(row, "sell_price"), list.Count, ITEMTYPE.ETC, ReadPriceType(row),
                    IntField(row, "add"), BoolField(row, "shop", true)));
            }
            else if (type == ITEMTYPE.INAPP)
            {
                ChargeSlotInfo charge = new ChargeSlotInfo();
                charge.Name = Field(row, "name");
                charge.idx = idx.ToString();
                charge.price = IntField(row, "price");
                charge.jewelry = IntField(row, "add");
                mapInappList[ITEMTYPE.INAPP].Add(charge);
            }
        }
    }

    static PartsSlotInfo ReadParts(int idx, ITEMTYPE type, JObject row)
    {
        PartsSlotInfo parts = new PartsSlotInfo();
        parts.Idx = idx;
        parts.itemtype = type;
        parts.Name = Field(row, "name");
        parts.Description = Field(row, "description");
        parts.iconName = Field(row, "icon");
        parts.priceType = ReadPriceType(row);
        parts.Price = Field(row, "price");
        parts.Sell_Price = Field(row, "sell_price");
        parts.Tex1 = Field(row, "tex1");
        parts.Tex2 = Field(row, "tex2");
        parts.textureName = Field(row, "texture");
        parts.bundle = Field(row, "bundle");
        parts.isShopOpen = BoolField(row, "shop", true);
        parts.preView = BoolField(row, "preview", false);

        ItemStyle style = new ItemStyle();
        style.stypletxt = Field(row, "style");
        PARTS_STYLE partsStyle;
        if (Enum.TryParse<PARTS_STYLE>(style.stypletxt, true, out partsStyle) && Enum.IsDefined(typeof(PARTS_STYLE), partsStyle))
        {
            style.itemstyle = partsStyle;
        }
        parts.Style = style;

        ItemAddValue add = new ItemAddValue();
        add.text = Field(row, "stat");
        USERSTATE state;
        if (Enum.TryParse<USERSTATE>(add.text, true, out state) && Enum.IsDefined(typeof(USERSTATE), state))
        {
            add.UserState = state;
        }
        add.addValue = Field(row, "add");
        parts.AddValue = add;
        return parts;
    }

    /// <summary>"money" is MONEY (as ItemManager reads it), a PRICETYPE name is itself, else CASH.</summary>
    static PRICETYPE ReadPriceType(JObject row)
    {
        string text = Field(row, "pricetype");
        if (text.Equals("money"))
        {
            return PRICETYPE.MONEY;
        }
        PRICETYPE price;
        if (Enum.TryParse<PRICETYPE>(text.ToUpper(), out price) && Enum.IsDefined(typeof(PRICETYPE), price))
        {
            return price;
        }
        return PRICETYPE.CASH;
    }

    static string Field(JObject row, string name)
    {
        JToken token = row[name];
        if (token == null || token.Type == JTokenType.Null)
        {
            return string.Empty;
        }
        return token.ToString();
    }

    static int IntField(JObject row, string name)
    {
        int value;
        return int.TryParse(Field(row, name), out value) ? value : 0;
    }

    static bool BoolField(JObject row, string name, bool missing)
    {
        string text = Field(row, name);
        if (text.Length == 0)
        {
            return missing;
        }
        bool value;
        if (bool.TryParse(text, out value))
        {
            return value;
        }
        int number;
        if (int.TryParse(text, out number))
        {
            return number != 0;
        }
        return missing;
    }

    static ITEMTYPE TypeByRange(int idx)
    {
        if (idx >= NormalItemStart && idx <= NormalItemEnd) return ITEMTYPE.ETC;
        if (idx >= HairStart && idx <= HairEnd) return ITEMTYPE.HAIR;
        if (idx >= FaceStart && idx <= FaceEnd) return ITEMTYPE.FACE;
        if (idx >= TopStart && idx <= TopEnd) return ITEMTYPE.TOPS;
        if (idx >= BottomStart && idx <= BottomEnd) return ITEMTYPE.BOTTOM;
        if (idx >= ShoesStart && idx <= ShoesEnd) return ITEMTYPE.SHOES;
        if (idx >= LeftHandStart && idx <= LeftHandEnd) return ITEMTYPE.LEFT_HAND;
        if (idx >= RightHandStart && idx <= RightHnadEnd) return ITEMTYPE.RIGHT_HAND;
        if (idx >= HairAccessoryStart && idx <= HairAccessoryEnd) return ITEMTYPE.HAIRACCESSORY;
        return ITEMTYPE.NONE;
    }

    /// <summary>The type the catalogue gives the item, else the one its id range gives.</summary>
    public ITEMTYPE GetItemType(int idx)
    {
        ITEMTYPE type;
        if (catalogueTypes.TryGetValue(idx, out type))
        {
            return type;
        }
        return TypeByRange(idx);
    }

    /// <summary>A part from the catalogue (owned or not); an empty entry with the id when unknown.</summary>
    public PartsSlotInfo Get_Parts(int idx)
    {
        ITEMTYPE type = GetItemType(idx);
        IDictionary<int, PartsSlotInfo> parts;
        PartsSlotInfo info;
        if (mapShopParts.TryGetValue(type, out parts) && parts.TryGetValue(idx, out info))
        {
            return info;
        }
        Debug.LogWarning("Get_Parts : " + idx + " is not in the catalogue");
        info = new PartsSlotInfo();
        info.Idx = idx;
        info.itemtype = type;
        return info;
    }

    /// <summary>A normal item from the catalogue; an empty entry with the id when unknown.</summary>
    public ItemSlotInfo get_NormalItem(int idx)
    {
        List<ItemSlotInfo> list;
        if (mapItemlist.TryGetValue(ITEMTYPE.ETC, out list))
        {
            int found = list.FindIndex(x => x.Idx == idx);
            if (found >= 0)
            {
                return list[found];
            }
        }
        Debug.LogWarning("get_NormalItem : " + idx + " is not in the catalogue");
        ItemSlotInfo info = new ItemSlotInfo();
        info.Idx = idx;
        info.Itemtype = ITEMTYPE.ETC;
        return info;
    }

    /// <summary>The colour of an outfit style (the colours PartsSlotObject uses).</summary>
    public Color GetStyleColor(PARTS_STYLE style)
    {
        switch (style)
        {
            case PARTS_STYLE.casual: return new Color32(0, 174, 255, 255);
            case PARTS_STYLE.classic: return new Color32(219, 112, 250, 255);
            case PARTS_STYLE.feminine: return new Color32(255, 15, 89, 255);
            case PARTS_STYLE.sexy: return new Color32(255, 0, 114, 255);
            case PARTS_STYLE.normal:
            default: return new Color32(255, 206, 89, 255);
        }
    }
    #endregion

    #region Story: chapter ranges and file names
    /// <summary>
    /// Loads the chapter-range table of the current target (the bundle
    /// "Text/Chapter Range_&lt;target&gt;.unity3d" in the documents folder, a hidden resource).
    /// Without it the table stays empty and get_BeginId answers 1.
    /// </summary>
    public IEnumerator LoadChapterRange()
    {
        JObject table = null;
        UserInfomation_BasicInfo info = basic;
        if (info != null && info.target >= TargetsName.Jang && info.target <= TargetsName.Ban)
        {
            string path = getPathForDocumentsFile(CHAPTER_RANGE_FILE + info.target.ToString().ToLower() + ".unity3d");
            using (WWW www = new WWW(path))
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogWarning("LoadChapterRange : " + www.error);
                }
                else
                {
                    AssetBundle bundle = www.assetBundle;
                    if (bundle != null)
                    {
                        table = Decrypt(bundle.mainAsset as TextAsset, path);
                        bundle.Unload(false);
                    }
                }
            }
        }
        LoadChapterRange(table);
    }

    /// <summary>
    /// Takes the chapter-range table: rows keyed by chapter number; a row's "begin" is the comma
    /// list of the first command id of each scene (its "value" holds the pen costs DataTarget reads).
    /// </summary>
    public void LoadChapterRange(JObject table)
    {
        chapterRange = table ?? new JObject();
    }

    /// <summary>The first command id of a chapter's scene (1-based scene); 1 when the table has none.</summary>
    public int get_BeginId(int chapter, int scene)
    {
        JToken row = chapterRange[chapter.ToString()];
        if (row != null && row.Type == JTokenType.Object && row["begin"] != null)
        {
            string[] ids = row["begin"].ToString().Split(',');
            int id;
            if (scene >= 1 && scene <= ids.Length && int.TryParse(ids[scene - 1].Trim(), out id))
            {
                return id;
            }
        }
        return 1;
    }

    static string Language()
    {
        GameManager manager = GetManager();
        return manager == null ? string.Empty : manager.selectLang.ToString().ToLower();
    }

    string TargetName()
    {
        UserInfomation_BasicInfo info = basic;
        return info == null ? string.Empty : info.target.ToString().ToLower();
    }

    /// <summary>The dialogue asset of a chapter for the current target ("Story_&lt;target&gt;_chap&lt;n&gt;_&lt;lang&gt;").</summary>
    public string get_DialogueFile(int chapter)
    {
        if (chapter <= 0)
        {
            return "Story_prologue_" + Language();
        }
        return "Story_" + TargetName() + "_chap" + chapter + "_" + Language();
    }

    /// <summary>The command asset of a chapter for the current target ("StCmd_&lt;target&gt;_chap&lt;n&gt;").</summary>
    public string get_CommandFile(int chapter)
    {
        if (chapter <= 0)
        {
            return "StCmd_prologue";
        }
        return "StCmd_" + TargetName() + "_chap" + chapter;
    }
    #endregion

    #region Tutorial tables
    /// <summary>Tutorial steps keyed by step id (param1..param6); empty without the hidden table.</summary>
    public JObject Tutorial_Data
    {
        get
        {
            if (tutorialData == null)
            {
                tutorialData = ReadHiddenTable(TUTORIAL_DATA_TABLE) ?? new JObject();
            }
            return tutorialData;
        }
    }

    /// <summary>Tutorial ranges keyed by SUBMENU name (param1 = comma list of step ids).</summary>
    public JObject Tutorial_Range
    {
        get
        {
            if (tutorialRange == null)
            {
                tutorialRange = ReadHiddenTable(TUTORIAL_RANGE_TABLE) ?? new JObject();
            }
            return tutorialRange;
        }
    }

    /// <summary>Takes the two tutorial tables (null leaves that one empty).</summary>
    public void LoadTutorial(JObject data, JObject range)
    {
        tutorialData = data ?? new JObject();
        tutorialRange = range ?? new JObject();
    }
    #endregion

    #region Hidden tables
    /// <summary>An encrypted TextAsset from Resources as a JObject; null when missing or unreadable.</summary>
    static JObject ReadHiddenTable(string resource)
    {
        return Decrypt(Resources.Load<TextAsset>(resource), resource);
    }

    static JObject Decrypt(TextAsset asset, string name)
    {
        if (asset == null)
        {
            Debug.LogWarning("Table " + name + " is not here; it stays empty.");
            return null;
        }
        try
        {
            GameManager manager = GetManager();
            string key = manager == null ? null : manager.GetCryptoKey();
            return JObject.Parse(esLibs.esCrypto.decrypt(asset.bytes, key));
        }
        catch (Exception e)
        {
            Debug.LogWarning("Table " + name + " cannot be read (" + e.Message + "); it stays empty.");
            return null;
        }
    }
    #endregion

    /// <summary>The attendance reply: the rewards and the login and day counts.</summary>
    public class AttendanceInfo
    {
        public List<AttendanceReward> rewards;
        public int login_cnt;
        public int day_cnt;
    }

    public class AttendanceReward
    {
        public int kind;
        public string cnt;
        public string img;
    }
}
