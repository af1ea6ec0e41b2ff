/*
 * Opens the window on UIEvent.OpenRequestLives and builds one FriendItem row for each friend who
 * passes GiftingManager's sent-today check for the life request. Start routes the window's
 * activation to OnActivated. OnActivated destroys the previous opening's rows before it builds new
 * ones, so friendList holds only the current rows. MarkAll and SendAll both act on those rows, and
 * a successful SendAll closes the window through UIWindow.
 */
using System.Collections.Generic;
using System.Linq;
using KadoSaku.Api;
using UnityEngine;

/// <summary>
/// The request-lives window: lists the friends not yet asked today for a life, all marked, and
/// asks the marked ones.
/// </summary>
[RequireComponent(typeof(UIWindow))]
public class RequestLivesController : MonoBehaviour
{
    public GameObject prefab;
    public RectTransform itemListParent;

    /// <summary>
    /// Holds only the rows created by the latest OnActivated; MarkAll and SendAll read it.
    /// </summary>
    List<FriendItem> friendList = new List<FriendItem>();

    void Start()
    {
        // Assigning with = replaces any OnActivated handler already set on this UIWindow.
        GetComponent<UIWindow>().OnActivated = OnActivated;
    }

    void OnEnable()
    {
        // The window's GameObject stays active while its content is hidden, so this handler stays
        // attached while the window is closed; OnDisable detaches it.
        UIEvent.OpenRequestLivesE += Open;
    }

    void OnDisable()
    {
        UIEvent.OpenRequestLivesE -= Open;
    }

    void Open()
    {
        GetComponent<UIWindow>().Activate();
    }

    void OnActivated(BaseUIItem ui)
    {
        // The previous opening's rows are destroyed first, so reopening does not pile up duplicate
        // rows.
        foreach (FriendItem item in friendList)
        {
            Destroy(item.gameObject);
        }
        friendList.Clear();
        // When logged out, the list stays empty and no loading indicator is started.
        if (!KSAdapter.IsLogin)
        {
            return;
        }
        // Ended by FinishSimpleLoading inside the callback, after every row is built.
        UIEvent.StartSimpleLoading();
        KSAdapter.GetKadoSakuFriendsStream(friends =>
        {
            // Friends that GiftingManager reports as already asked today get no row; with friends
            // A, B and C where B was asked today, only A and C are listed.
            foreach (IPlayerModel friend in friends.Where(f => !GiftingManager.IsAlreadySentToday(f.ID, GiftingManager.LifeRequestId)))
            {
                GameObject itemObject = GameObject.Instantiate(prefab) as GameObject;
                itemObject.transform.SetParent(itemListParent);
                FriendItem item = itemObject.GetComponent<FriendItem>();
                item.SetData(friend);
                // Every new row starts marked, so calling SendAll straight after opening asks
                // every listed friend.
                item.Mark();
                friendList.Add(item);
            }
            UIEvent.FinishSimpleLoading();
        });
    }

    /// <summary>
    /// true marks every row and false unmarks every row.
    /// </summary>
    public void MarkAll(bool value)
    {
        foreach (FriendItem item in friendList)
        {
            if (value)
            {
                item.Mark();
            }
            else
            {
                item.UnMark();
            }
        }
    }

    /// <summary>
    /// One Dialogue request for a life to the marked friends; with none marked nothing is sent.
    /// </summary>
    public void SendAll()
    {
        List<string> friendIds = friendList.Where(f => f.marked).Select(f => f.model.ID).ToList();
        if (friendIds.Count == 0)
        {
            return;
        }
        // One Dialogue request with amount 1 of LifeRequestId covers all the marked friends.
        GiftRequestModel request = new GiftRequestModel(friendIds, FriendType.Fentaza, GiftingManager.LifeRequestId, 1, GiftType.Dialogue);
        // closeAutomatically is false for this waiting message; the result popups below pass true.
        UIEvent.OpenPopUp(Localization.Get("ui.please_wait"), Localization.Get("ui.sending_life_request"), false);
        KS.Gifting.SendGift(request, result =>
        {
            if (result.IsSuccess)
            {
                // Only a successful request is logged with GiftingManager.
                GiftingManager.LogGiftTransaction(request);
                UIEvent.OpenPopUp(Localization.Get("ui.success"), Localization.Get("ui.life_request_sent"), true);
                // Only success closes the window; on failure it stays open and the marks are kept.
                GetComponent<UIWindow>().Deactivate();
            }
            else
            {
                // The error text is appended directly after the localized message.
                UIEvent.OpenPopUp(Localization.Get("ui.error"), Localization.Get("ui.life_request_failed") + result.Error, true);
            }
        });
    }
}
