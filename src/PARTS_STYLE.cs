namespace ENUM_GROUP
{
    /// <summary>
    /// The styles of a part. The order is fixed: common text 32 + (int)style is the style's name
    /// (32 normal ... 36 sexy). The names are lower case because they are parsed from data.
    /// </summary>
    public enum PARTS_STYLE
    {
        normal,
        casual,
        feminine,
        classic,
        sexy
    }
}
