namespace ENUM_GROUP
{
    /// <summary>
    /// Which list the item screens show: the player's own inventory (the default of
    /// Item_Manager.ModeState), the shop, or the parts worn in game.
    /// </summary>
    public enum Mode
    {
        INVEN,
        SHOP,
        InGame
    }
}
