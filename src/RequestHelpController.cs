/*
 * Builds a list of friends the player can ask for help on the current locked world, then sends one
 * gift request to those marked. Activation resets the rows and picks the first world with Status
 * false and CanUnlock true. It then chains two fetches, help gifts already received for that world
 * and pending sent help requests, to fill exceptionIds, and only then queues
 * PopulateFriendListStream on AsyncCallManager. PopulateFriendList shows pre-marked rows for
 * friends not in exceptionIds who haven't been sent this gift today. SendAll queues SendAllStream,
 * which sends to the marked friends and, on success, rebuilds the list and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KadoSaku.Api;
using KSHelper;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using CustomEventQueue;

public class RequestHelpController : MonoBehaviour
{
    public GameObject prefab;
    public RectTransform itemListParent;

    /// <summary>
    /// The selected world's HelpId, set on activation; it both filters friends already sent the
    /// gift today and is the gift sent.
    /// </summary>
    string giftId = string.Empty;

    /// <summary>
    /// Serialized so the contents show in the Inspector; Start and ResetState replace these lists
    /// with new ones at runtime.
    /// </summary>
    [SerializeField]
    List<GameObject> friendItemList;
    [SerializeField]
    List<FriendItem> friendList;
    [SerializeField]
    List<string> exceptionIds;

    RequestHelpUI uiWindow;

    void Start()
    {
        friendItemList = new List<GameObject>();
        friendList = new List<FriendItem>();
        exceptionIds = new List<string>();

        uiWindow = GetComponent<RequestHelpUI>();
        GetComponent<RequestHelpUI>().OnActivated = OnActivated;
    }

    void OnDeactivated(BaseUIItem ui)
    {
       ResetState();
    }

    void ResetState()
    {
        foreach (FriendItem friend in friendList)
        {
            friendList = new List<FriendItem>();
        }

        // Each spawned row object is destroyed before the list is replaced, so no orphaned rows
        // stay under itemListParent.
        foreach (GameObject itemObject in friendItemList)
        {
            Destroy(itemObject);
        }
        friendItemList = new List<GameObject>();


        exceptionIds = new List<string>();
    }

    void OnActivated(BaseUIItem ui)
    {
        // Reset runs first, so rows and exceptions from an earlier activation are gone before the
        // new fetches start.
        ResetState();
        World world = World.GetAll().FirstOrDefault(w => w.Status == false && w.CanUnlock == true);
        // No eligible world: returns before the loading indicator starts, leaving the list empty
        // and giftId unchanged.
        if (world == null)
            return;
        giftId = world.HelpId;

        Debug.Log("Get help gifts");
        UIEvent.StartSimpleLoading();
        GiftingManager.GetHelpGifts(world.Id, helpGifts =>
        {
            for (int i = 0; i < helpGifts.Count; i++)
            {
                // Givers of help gifts already received for this world are excluded, except the
                // player.
                if (helpGifts[i].Giver.Id != KSAdapter.GetPlayerProfileModel().ID)
                {
                    Debug.Log("<color=orange>Adding to " + helpGifts[i].Giver.ToString() + " exception list</color>");
                    exceptionIds.Add(helpGifts[i].Giver.Id);
                }
            }

            Debug.Log("Get pending sent help gifts");
            GiftingManager.GetPendingSentHelpRequest(pendingRequests =>
            {
                // Whichever side of a pending request isn't the player is excluded: e.g. giver B
                // with the player as sender excludes B, and the player as giver with sender C
                // excludes C.
                for (int i = 0; i < pendingRequests.Count; i++)
                {
                    if (pendingRequests[i].Giver.Id != KSAdapter.GetPlayerProfileModel().ID)
                    {
                        Debug.Log("<color=orange>Adding to " + pendingRequests[i].Giver.ToString() + " exception list</color>");
                        exceptionIds.Add(pendingRequests[i].Giver.Id);
                    }
                    else
                    {
                        Debug.Log("<color=orange>Adding to " + pendingRequests[i].Sender.ToString() + " exception list</color>");
                        exceptionIds.Add(pendingRequests[i].Sender.Id);
                    }
                }

                // The list is built only after both fetches return, so exceptionIds is complete
                // before filtering; it goes through the same AsyncCallManager queue SendAll uses.
                AsyncCallManager.Instance.QueueAsync(PopulateFriendListStream);

            });
        });
    }

    void PopulateFriendList(System.Action<bool> OnComplete)
    {
        // Not logged in: reports false and builds no rows.
        if (!KSAdapter.IsLogin)
        {
            if (OnComplete != null)
                OnComplete(false);
            return;
        }

        KSAdapter.GetKadoSakuFriendsStream((result) =>
        {
            Debug.Log("<color=orange>KadoSakuFriends count = " + result.Count.ToString() + " </color>");
            if (result.Count > 0)
            {
                Vector3 scaleVector = new Vector3(1f, 1f, 1f);

                foreach (IPlayerModel friend in result)
                {
                    // A friend is listed only if this giftId hasn't been sent to them today and
                    // their id isn't among exceptionIds.
                    if (!GiftingManager.IsAlreadySentToday(friend.ID, giftId) && !exceptionIds.Any(x => x == friend.ID))
                    {
                        Debug.Log("<color=orange>KadoSakuFriends = " + friend.ID + " </color>");
                        GameObject itemObject = GameObject.Instantiate(prefab) as GameObject;
                        itemObject.transform.SetParent(itemListParent);
                        friendItemList.Add(itemObject);
                        FriendItem item = itemObject.GetComponent<FriendItem>();
                        item.SetData(friend);
                        friendList.Add(item);
                        itemObject.transform.localScale = scaleVector;
                        // New rows start marked, so SendAll targets every listed friend unless
                        // some are unmarked.
                        item.Mark();
                    }
                    else
                    {
                        Debug.Log("<color=orange>Gift already sent to = " + friend.ID + " \nSkipping</color>");
                    }
                }
            }
            // Reports true whenever the fetch returns, even when it found no friends or every
            // friend was filtered out.
            if (OnComplete != null)
                OnComplete(true);
        });
    }

    /// <summary>
    /// Sets every listed row to the same state: marked for true, unmarked for false.
    /// </summary>
    public void MarkAll(bool value)
    {
        if (value)
        {
            foreach (FriendItem item in friendList)
            {
                item.Mark();
            }
        }
        else
        {
            foreach (FriendItem item in friendList)
            {
                item.UnMark();
            }
        }
    }

    /// <summary>
    /// Wraps PopulateFriendList in an observable that, whatever the result, stops the loading
    /// indicator started in OnActivated, emits one Unit and completes.
    /// </summary>
    IObservable<Unit> PopulateFriendListStream(EventParam e)
    {
        Debug.Log("<color=orange>Fetching friend list</color>");
        return Observable.Create<Unit>(observer =>
        {
            PopulateFriendList(isComplete =>
            {
                Debug.Log("<color=orange>Fetching friend list isComplete : " + isComplete.ToString() + "</color>");
                UIEvent.FinishSimpleLoading();
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            });
            // Disposable.Empty means unsubscribing doesn't cancel a fetch already started.
            return Disposable.Empty;
        });
    }

    IObservable<Unit> SendAllStream(EventParam e)
    {
        // Marked ids are gathered when the stream is built, not when it is subscribed, so marks
        // changed later don't affect this send.
        List<string> friendIds = new List<string>();

        foreach (FriendItem friend in friendList)
        {
            if (friend.marked)
            {
                friendIds.Add(friend.model.ID);
            }
        }

        return Observable.Create<Unit>(observer =>
        {
            Debug.Log("<color=orange>Sending help request to " + friendIds.Count + " friends</color>");
            if (friendIds.Count > 0)
            {
                // A single GiftRequestModel covers every marked id and uses the giftId chosen at
                // activation.
                GiftRequestModel giftRequest = new GiftRequestModel(friendIds, FriendType.Fentaza, giftId, 1, GiftType.Dialogue);
                UIEvent.OpenPopUp(Localization.Get("ui.please_wait"), Localization.Get("ui.sending_help_request"), false);
                KS.Gifting.SendGift(giftRequest, result =>
                {
                    if (result.IsSuccess)
                    {
                        GiftingManager.LogGiftTransaction(giftRequest);
                        // After the gift is logged, the rows are destroyed and the list rebuilt
                        // with no completion callback, so nothing waits for the rebuild.
                        friendItemList.ForEach(Destroy);
                        friendItemList.Clear();
                        friendList.Clear();
                        PopulateFriendList(null);
                        Debug.Log("<color=orange>Sending  help request : " + result.ToString() + "</color>");
                        UIEvent.OpenPopUp(Localization.Get("ui.success"), Localization.Get("ui.help_request_sent"), true);
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();

                        // The window closes only on success, after the observer has completed.
                        uiWindow.Deactivate();
                    }
                    else
                    {
                        Debug.Log("<color=orange>Sending  help request failed" + result.Error.ToString() + "</color>");
                        // The error text is appended to the failure message; the stream still
                        // emits and completes below.
                        UIEvent.OpenPopUp(Localization.Get("ui.error"), Localization.Get("ui.help_request_failed") + result.Error.ToString(), true);
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    }
                });
            }
            else
            {
                // No marked friend: completes at once, with no request or popup.
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            }
            return Disposable.Empty;
        });
    }

    public void SendAll()
    {
        Debug.Log("Send request to all");
        AsyncCallManager.Instance.QueueAsync(SendAllStream);
    }
}
