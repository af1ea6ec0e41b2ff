/*
 * Shop entry that copies an IIAPItemModel into its fields and shows the amount with a GOLD suffix
 * and the numeric price. Pressing it starts a purchase by item id.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPItem : MonoBehaviour
{
    [SerializeField]
    private string itemKey;

    [SerializeField]
    private string itemID;
    private int itemAmount;
    private float price;

    public Text ItemAmountText;
    public Text PriceText;
    public Image GoldIcon;

    public void SetData(IIAPItemModel iapItem)
    {
        itemKey = iapItem.ItemKey;
        itemID = iapItem.ItemID;
        itemAmount = iapItem.ItemAmount;
        price = iapItem.Price;

        ItemAmountText.text = itemAmount.ToString() + " GOLD";
        // SetLocalizedPrice later replaces only this text. The stored price field keeps its
        // numeric value.
        PriceText.text = Price.ToString();
    }

    public string ItemKey { get { return itemKey; } }
    public string ItemID { get { return itemID; } }
    public int ItemAmount { get { return itemAmount; } }
    public float Price { get { return price; } }

    public void SetLocalizedPrice(string price)
    {
        PriceText.text = price;
    }


    /// <summary>
    /// Sends ItemID, not ItemKey, to IAPManager.Purchase. Before any SetData call, this is the
    /// serialized itemID.
    /// </summary>
    public void PurchaseButton()
    {
        IAPManager.Purchase(ItemID);
    }
}
