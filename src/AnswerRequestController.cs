/*
 * Lists incoming help requests as prefab rows that the player can answer one at a time or all at
 * once. Start hooks activation and deactivation of the sibling AnswerRequestUI. Activation fetches
 * the requests and builds the rows, and deactivation destroys them. friendItemList holds every
 * spawned row object, while giftList holds the HelpRequest components not yet answered, which
 * OnClaimedHandler and ClaimAll work from.
 */
using System.Collections.Generic;
using KadoSaku.Api;
using KSHelper;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using CustomEventQueue;

public class AnswerRequestController : MonoBehaviour
{
    public GameObject prefab;
    public RectTransform itemListParent;

    List<GameObject> friendItemList;
    List<HelpRequest> giftList;

    AnswerRequestUI uiController;


    void Start()
    {
        friendItemList = new List<GameObject>();
        giftList = new List<HelpRequest>();
        uiController = GetComponent<AnswerRequestUI>();

        uiController.OnActivated = OnUIActivated;
        uiController.OnDeactivated = OnUIDeActivated;
    }

    void OnUIDeActivated(BaseUIItem e)
    {
        // Both lists are replaced rather than cleared, and each row object is destroyed, so a
        // later activation starts from an empty panel.
        giftList = new List<HelpRequest>();
        foreach (GameObject friendItem in friendItemList)
        {

            Destroy(friendItem);
        }
        friendItemList = new List<GameObject>();
    }

    void OnUIActivated(BaseUIItem e)
    {
        // The loading indicator started here is stopped only inside the fetch callback, after
        // every row has been built.
        UIEvent.StartSimpleLoading ();
        GiftingManager.GetHelpRequests((obj) => {
            Vector3 scaleVector = new Vector3(1f,1f,1f);

            foreach (IGiftModel giftModel in obj)
            {
                GameObject itemObject = GameObject.Instantiate(prefab) as GameObject;
                itemObject.transform.SetParent(itemListParent);
                friendItemList.Add(itemObject);
                HelpRequest item = itemObject.GetComponent<HelpRequest>();
                item.OnClaimed = OnClaimedHandler;
                item.SetData(giftModel);
                giftList.Add(item);
                // Scale is reset after parenting because SetParent keeps world scale by default,
                // which would distort rows under a scaled canvas.
                itemObject.transform.localScale = scaleVector;
            }
            UIEvent.FinishSimpleLoading ();
        });
    }

    public void OnClaimedHandler(GiftItem item)
    {
        // The cast holds because this handler is only attached to HelpRequest rows built above;
        // the row leaves giftList so ClaimAll skips it.
        giftList.Remove((HelpRequest)item);
        Destroy(item.gameObject);
    }

    public void ClaimAll()
    {
        // With nothing listed, nothing is queued and no popup opens.
        if (giftList.Count > 0)
        {
            foreach (HelpRequest item in giftList)
            {
                // Each remaining row's ClaimGift is subscribed under HelpRequestQueue before one
                // event of that type is queued below.
                AsyncCallManager.Instance.Subscribe<HelpRequestQueue>(item.ClaimGift);
            }
            UIEvent.OpenPopUp(Localization.Get("ui.please_wait"), Localization.Get("ui.sending_help"), false);
            AsyncCallManager.Instance.QueueEvent<HelpRequestQueue>(new HelpRequestQueue(), (() =>
            {
                // Subscribers are cleared when the queued event completes, so a later ClaimAll
                // subscribes only rows still listed.
                AsyncCallManager.Instance.ClearQueue<HelpRequestQueue>();
                UIEvent.OpenPopUp(Localization.Get("ui.please_wait"), Localization.Get("ui.help_sent"), true);
            }));
        }
    }

    /// <summary>
    /// Empty EventParam subclass used only as the type key for this panel's queue.
    /// </summary>
    public class HelpRequestQueue: EventParam
    {

    }
}
