/*
 * Serializable pairing of style text with a parts style enum.
 */
using System;

[Serializable]
public struct ItemStyle
{
    public string stypletxt;
    public ENUM_GROUP.PARTS_STYLE itemstyle;
}
