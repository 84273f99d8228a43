namespace ENUM_GROUP
{
    /// <summary>
    /// What an item is paid with. COIN = 0 and CASH (gems) = 1 index PopupDraw's draw tables;
    /// the names are upper case because "pricetype" is parsed with Enum.Parse after ToUpper.
    /// </summary>
    public enum PRICETYPE
    {
        COIN = 0,
        CASH = 1,
        MONEY,
        GOLD
    }
}
