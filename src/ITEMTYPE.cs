namespace ENUM_GROUP
{
    /// <summary>
    /// Item categories. The names are upper case because the draw table's "itemtype" is parsed
    /// with Enum.Parse after ToUpper (PopupDraw). The wearable parts come first, in the order of
    /// the hundreds digit of their item ids (1xx hair, 2xx face, 3xx tops, 4xx bottom, 5xx shoes,
    /// 7xx left hand, 8xx right hand, 9xx hair accessory), so that Gacha_View's
    /// (ITEMTYPE)Random.Range(0, 9) draws from them; ETC (normal items) is 8 and falls to that
    /// switch's default.
    /// </summary>
    public enum ITEMTYPE
    {
        HAIR,
        FACE,
        TOPS,
        BOTTOM,
        SHOES,
        LEFT_HAND,
        RIGHT_HAND,
        HAIRACCESSORY,
        ETC,
        PACKAGE,
        INAPP,
        NONE
    }
}
