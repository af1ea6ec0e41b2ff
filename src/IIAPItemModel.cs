/// <summary>
/// A read-only store pack: key, store id, gold amount and price.
/// </summary>
public interface IIAPItemModel
{
    string ItemKey { get; }
    string ItemID { get; }
    int ItemAmount { get; }
    float Price { get; }
}
