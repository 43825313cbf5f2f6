/// <summary>
/// Seven store item categories, from balls and characters to purchasables.
/// </summary>
public enum StoreItemType
{
    Balls,
    Characters,
    Bodies,
    Jerseys,
    Shorts,
    Shoes,
    Purchasables
}
