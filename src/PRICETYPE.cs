namespace ENUM_GROUP
{
    /// <summary>
    /// What an item is paid with. The files name gold three ways (COIN, MONEY, GOLD): all three
    /// are the same value, 0, so each file's test holds for gold. CASH (gems) is 1. COIN = 0 and
    /// CASH = 1 index PopupDraw's draw tables; the names are upper case because "pricetype" is
    /// parsed with Enum.Parse after ToUpper.
    /// </summary>
    public enum PRICETYPE
    {
        COIN = 0,
        CASH = 1,
        MONEY = COIN,
        GOLD = COIN
    }
}
