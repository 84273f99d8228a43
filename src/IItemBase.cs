/// <summary>
/// Contract for item data: index, item type, description, icon, name, and a string price with its
/// price type.
/// </summary>
public interface IItemBase
{
    int Idx { get; set; }
    ENUM_GROUP.ITEMTYPE itemtype { get; set; }

    string Description { get; set; }
    string iconName { get; set; }
    string Name { get; set; }
    string Price { get; set; }
    ENUM_GROUP.PRICETYPE priceType { get; set; }
}
