/*
 * Rebuilds the shop's rows each time its UIWindow activates. OnActivated destroys the previous
 * opening's rows, then creates one prefab under itemListParent for each item from
 * IAPManager.GetItems and hands the item to that row's IAPItem.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills the shop window with one IAPItem row per gold pack when it opens.
/// </summary>
[RequireComponent(typeof(UIWindow))]
public class ShopController : MonoBehaviour
{
    public GameObject prefab;
    public RectTransform itemListParent;

    /// <summary>
    /// Keeps the current rows so the next activation can destroy them.
    /// </summary>
    List<GameObject> rows = new List<GameObject>();

    void Start()
    {
        GetComponent<UIWindow>().OnActivated = OnActivated;
    }

    void OnActivated(BaseUIItem ui)
    {
        foreach (GameObject row in rows)
        {
            Destroy(row);
        }
        rows.Clear();
        foreach (IIAPItemModel pack in IAPManager.GetItems())
        {
            GameObject itemObject = GameObject.Instantiate(prefab) as GameObject;
            itemObject.transform.SetParent(itemListParent);
            itemObject.GetComponent<IAPItem>().SetData(pack);
            rows.Add(itemObject);
        }
    }
}
