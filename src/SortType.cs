namespace ENUM_GROUP
{
    /// <summary>
    /// The item-list sort orders, in the order of the sort popup's items that MyRoomTest builds
    /// (texts 250, 251, 418, then the style names 32-36) and that Item_Manager.SortReset
    /// switches on; the popup's index is turned into this enum with Enum.ToObject.
    /// </summary>
    public enum SortType
    {
        Idx,
        Coin,
        Cash,
        Normal,
        Casual,
        Femenin,
        Classic,
        Sexy
    }
}
