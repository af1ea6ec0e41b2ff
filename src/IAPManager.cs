using System.Collections.Generic;
using System.Linq;
using Fentaza.IAP;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Buys gold packs through the store service. The packs are read from Resources/goldpacks.
/// </summary>
public static class IAPManager
{
    static readonly IIAP store = new TTIAP();
    static List<IAPGemItemModel> items;

    public static List<IAPGemItemModel> GetItems()
    {
        if (items == null)
        {
            items = JArray.Parse(Resources.Load<TextAsset>("goldpacks").text)
                .Select(p => new IAPGemItemModel((string)p["key"], (string)p["id"], (int)p["amount"], (float)p["price"]))
                .ToList();
        }
        return items;
    }

    /// <summary>
    /// A paid purchase adds the pack's gold; an unpaid or failed one opens the fail pop-up.
    /// </summary>
    public static void Purchase(string itemID)
    {
        store.Purchase(itemID, result =>
        {
            IAPGemItemModel item = GetItems().FirstOrDefault(i => i.ItemID == itemID);
            if (result.IsSuccess && item != null)
            {
                SaveGame.gold += item.ItemAmount;
            }
            else
            {
                UIEvent.OpenPopUp(Localization.Get("ui.fail"), Localization.Get("ui.purchase_fail"), true);
            }
        });
    }
}
