/*
 * Fixed purchase data for a gold pack. Key, store id, amount and price are set once in the
 * constructor and exposed only through getters, which IAPItem.SetData reads.
 */
using UnityEngine;

public class IAPGemItemModel : IIAPItemModel
{
    private string itemKey;
    private string itemID;
    private int itemAmount;
    private float price; 

    public IAPGemItemModel(string itemKey, string itemID, int itemAmount, float price)
    {
        this.itemKey = itemKey;
        this.itemID = itemID;
        this.itemAmount = itemAmount;
        this.price = price;
    }

    public string ItemKey { get { return itemKey; } }
    public string ItemID { get { return itemID; } }
    public int ItemAmount { get { return itemAmount; } }
    public float Price { get { return price; } }

}
