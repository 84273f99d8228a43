/// <summary>
/// Id enums for loading steps, clients and animations or modules. Unnumbered members take the
/// previous value plus one. E_LOADING counts from 0, so _END equals 3.
/// </summary>
public enum E_LOADING
{
    _NONE = 0,
    _ICON,
    _IMAGE,
    _END
}

public enum GAME_CLIENT_NAME
{
    RomanticPrincess = 0,
    MySassyGirl = 1
}

public enum GACHA
{
    GACHA__ANI_GACHA_ANI = 40004,
    GACHA__ANI_GACHA_ITEM,
    /// <summary>
    /// GACHA__ANI_GACHA_ITEM becomes 40005 and this member 40006.
    /// </summary>
    GACHA__ANI_GACHA_ITEM_LOOP,
}
/// <summary>
/// The values are explicit and not in declaration order, so casting from int goes by value, not
/// position.
/// </summary>
public enum GOOD_FEELING
{
    GOOD_FEELING__ANI_GREAT_0 = 40001,
    GOOD_FEELING__ANI_GREAT_1 = 40006,
    GOOD_FEELING__ANI_GOOD_0 = 40004,
    GOOD_FEELING__ANI_GOOD_1 = 40007,
    GOOD_FEELING__ANI_BAD_0 = 40005,
    GOOD_FEELING__ANI_BAD_1 = 40008,
    GOOD_FEELING__ANI_PERFECT_0 = 40003,
    GOOD_FEELING__ANI_PERFECT_1 = 40009,
}
public enum INTRO
{
    INTRO__MODULE_DOOR_R = 10001,
    INTRO__MODULE_DOOR_L,
    INTRO__MODULE_LIGHT,
    /// <summary>
    /// The members above are 10001 to 10003, so 10004 is unused. The two lines below take 10006 and
    /// 10007.
    /// </summary>
    INTRO__MODULE_DOOR = 10005,
    INTRO__MODULE_LINE_01,
    INTRO__MODULE_LINE_02,
    INTRO__ANI_OPEN = 40001,
}
public enum MYROOM
{
    MYROOM__ANI_SAVE = 40001,
    /// <summary>
    /// This member becomes 40002, and 40003 is left unused.
    /// </summary>
    MYROOM__ANI_CHANGECLOTHES_,
    MYROOM__ANI_COMMONITEM_EFFECT = 40004,
}
public enum MYROOM_BTN
{
    MYROOM_BTN__ANI_BTN_EFFECT = 40003,
}
public enum TITLE_2
{
    TITLE_2__ANI_TITLE_ANI_2 = 40005,
    TITLE_2__ANI_TITLE_STOP_ANI = 40008,
    TITLE_2__ANI_TITLE_DISAPPEAR = 40010,
    TITLE_2__ANI_FLORAL_LEAF = 40004,
    TITLE_2__ANI_OPEN = 40009,
}
public enum TUTORIAL
{
    TUTORIAL__ANI_CHESS = 40006,
}
