/*
 * Lists life gifts received from friends as prefab rows that the player can claim one at a time or
 * all at once. Activation of the required ClaimLivesUI fetches the gifts and builds a LifeGift row
 * for each, and deactivation destroys every row and empties both lists. giftList tracks only
 * unclaimed rows, so OnClaimedHandler removes a row from it and ClaimAll works on what remains.
 */
using System.Collections.Generic;
using KadoSaku.Api;
using KSHelper;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using CustomEventQueue;

/// <summary>
/// Guarantees a ClaimLivesUI on this object, so the GetComponent call in Start finds it.
/// </summary>
[RequireComponent(typeof(ClaimLivesUI))]
public class ClaimLivesController : MonoBehaviour
{
    public GameObject prefab;
    public RectTransform itemListParent;

    List<GameObject> friendItemList;
    List<LifeGift> giftList;

    ClaimLivesUI uiController;


    void Start()
    {
        friendItemList = new List<GameObject>();
        giftList = new List<LifeGift>();
        uiController = GetComponent<ClaimLivesUI>();

        uiController.OnActivated = OnUIActivated;
        uiController.OnDeactivated = OnUIDeActivated;
    }

    void OnUIDeActivated(BaseUIItem e)
    {
        // The lists are replaced with new ones after their rows are destroyed, so rows from an
        // earlier activation never mix with a new fetch.
        giftList = new List<LifeGift>();
        foreach (GameObject friendItem in friendItemList)
        {
            Destroy(friendItem);
        }
        friendItemList = new List<GameObject>();
    }

    void OnUIActivated(BaseUIItem e)
    {
        // Stopped inside the callback only after all LifeGift rows are added.
        UIEvent.StartSimpleLoading ();
        GiftingManager.GetLifeGifts((obj) => {

            Vector3 scaleVector = new Vector3(1f,1f,1f);

            foreach (IGiftModel giftModel in obj)
            {
                GameObject itemObject = GameObject.Instantiate(prefab) as GameObject;
                itemObject.transform.SetParent(itemListParent);
                friendItemList.Add(itemObject);
                LifeGift item = itemObject.GetComponent<LifeGift>();
                item.OnClaimed = OnClaimedHandler;
                item.SetData(giftModel);
                giftList.Add(item);
                // Scale is forced to one because SetParent keeps world scale, which a scaled
                // parent canvas would otherwise shrink or stretch.
                itemObject.transform.localScale = scaleVector;
            }
            UIEvent.FinishSimpleLoading ();
        });
    }

    public void OnClaimedHandler(GiftItem item)
    {
        // The cast is valid because only LifeGift rows get this handler; removing the row keeps
        // ClaimAll from claiming it again.
        giftList.Remove((LifeGift)item);
        Destroy(item.gameObject);
    }

    public void ClaimAll()
    {
        if (giftList.Count > 0)
        {
            foreach (LifeGift item in giftList)
            {
                // Each unclaimed row's ClaimGift becomes a subscriber of ClaimGiftQueue, then one
                // event of that type is queued.
                AsyncCallManager.Instance.Subscribe<ClaimGiftQueue>(item.ClaimGift);
            }
            UIEvent.OpenPopUp(Localization.Get("ui.please_wait"), Localization.Get("ui.claiming_life"), false);
            AsyncCallManager.Instance.QueueEvent<ClaimGiftQueue>(new ClaimGiftQueue(), (() =>
            {
                // Clearing the subscribers on completion stops a later ClaimAll from calling rows
                // already handled.
                AsyncCallManager.Instance.ClearQueue<ClaimGiftQueue>();
                UIEvent.OpenPopUp(Localization.Get("ui.please_wait"), Localization.Get("ui.life_claimed"), true);
            }));
        }
    }

    /// <summary>
    /// Carries no data; its type alone identifies the life-claim queue.
    /// </summary>
    public class ClaimGiftQueue: EventParam
    {

    }
}
