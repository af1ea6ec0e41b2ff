/*
 * Lists help gifts friends have sent for the current locked world as prefab rows that the player
 * can claim one at a time or all at once. Activation of ClaimRequestUI picks a world, fetches that
 * world's help gifts and builds HelpGift rows, while deactivation destroys the rows and empties
 * both lists. giftList keeps only unclaimed rows, which OnClaimedHandler shrinks and ClaimAll
 * works through.
 */
using System.Collections.Generic;
using System.Linq;
using KadoSaku.Api;
using KSHelper;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using CustomEventQueue;

public class ClaimRequestController : MonoBehaviour
{
    public GameObject prefab;
    public RectTransform itemListParent;

    List<GameObject> friendItemList;
    List<HelpGift> giftList;

    ClaimRequestUI uiController;


    void Start()
    {
        friendItemList = new List<GameObject>();
        giftList = new List<HelpGift>();
        uiController = GetComponent<ClaimRequestUI>();

        uiController.OnActivated = OnUIActivated;
        uiController.OnDeactivated = OnUIDeActivated;
    }

    void OnUIDeActivated(BaseUIItem e)
    {
        // Both lists are replaced after their rows are destroyed, so a new activation rebuilds
        // from scratch.
        giftList = new List<HelpGift>();
        foreach (GameObject friendItem in friendItemList)
        {
            Destroy(friendItem);
        }
        friendItemList = new List<GameObject>();
    }

    void OnUIActivated(BaseUIItem e)
    {
        // The world used is the first whose Status is false and CanUnlock is true; with several
        // such worlds, only the earliest returned by GetAll counts.
        World world = World.GetAll().Where(w => !w.Status && w.CanUnlock == true).FirstOrDefault();
        string worldId;
        if (world != null) {
            worldId = world.Id;
            UIEvent.StartSimpleLoading ();
        } else {
            // No eligible world: the method returns before starting the loading indicator, so the
            // panel stays empty.
            return;
        }
        if (!string.IsNullOrEmpty(worldId)) {
            // Help gifts are fetched per world id, so only gifts for this one world are listed.
            GiftingManager.GetHelpGifts(worldId, (obj) => {
                Vector3 scaleVector = new Vector3(1f,1f,1f);

                foreach (IGiftModel giftModel in obj)
                {
                    GameObject itemObject = GameObject.Instantiate(prefab) as GameObject;
                    itemObject.transform.SetParent(itemListParent);
                    friendItemList.Add(itemObject);
                    HelpGift item = itemObject.GetComponent<HelpGift>();
                    item.OnClaimed = OnClaimedHandler;
                    item.SetData(giftModel);
                    giftList.Add(item);
                    // SetParent keeps world scale by default, so scale is reset to one to keep
                    // rows their prefab size.
                    itemObject.transform.localScale = scaleVector;
                }
                UIEvent.FinishSimpleLoading ();
            });
        }
    }

    public void OnClaimedHandler(GiftItem item)
    {
        // Only HelpGift rows carry this handler, so the cast holds; removal keeps ClaimAll from
        // reclaiming the row.
        giftList.Remove((HelpGift)item);
        Destroy(item.gameObject);
    }

    public void ClaimAll()
    {
        if (giftList.Count > 0)
        {
            foreach (HelpGift item in giftList)
            {
                // Every listed row's ClaimGift is subscribed under ClaimHelpQueue before a single
                // event of that type is queued.
                AsyncCallManager.Instance.Subscribe<ClaimHelpQueue>(item.ClaimGift);
            }
            UIEvent.OpenPopUp(Localization.Get("ui.please_wait"), Localization.Get("ui.claiming_help"), false);
            AsyncCallManager.Instance.QueueEvent<ClaimHelpQueue>(new ClaimHelpQueue(), (() =>
            {
                // Subscribers are removed once the event completes, so repeated ClaimAll calls
                // don't stack old handlers.
                AsyncCallManager.Instance.ClearQueue<ClaimHelpQueue>();
                UIEvent.OpenPopUp(Localization.Get("ui.please_wait"), Localization.Get("ui.help_claimed"), true);
            }));
        }
    }

    /// <summary>
    /// Type-only key for the help-claim queue.
    /// </summary>
    public class ClaimHelpQueue: EventParam
    {

    }
}
