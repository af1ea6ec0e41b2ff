/*
 * Fetches the player's gift notifications through the gifting API, stores the result in
 * cachedGiftList, and gives callers filtered slices through static wrappers that forward to the
 * singleton instance. Each query method queues GetGiftNotificationStream on AsyncCallManager, so
 * every call fetches again before filtering, and its completion callback reads the newly stored
 * cache. The same stream is subscribed to the OnLoggedInQueue event from Start until OnDestroy, so
 * a fetch also runs on that event. DeleteAllOldHelpRequestStream reuses the fetch, then archives
 * pending gifts whose item id matches a world's HelpId, one at a time in a coroutine. Sent gifts
 * are tracked through TimeUtil, keyed by gift id and friend id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Analytics;
using CustomEventQueue;
using KadoSaku.Api;
using Mercury.Util;
using UniRx;
using UnityEngine;
using Utilities;

/// <summary>
/// @NOTE this manager serve both gifting and help mechanic
/// </summary>
public class GiftingManager : HiddenSingleton<GiftingManager>
{
    /// <summary>
    /// Item id that marks a gift as a life; _GetLifeGifts filters on this value.
    /// </summary>
    public const string LifeGiftId = "56ea686b61f079ad0716d7ac";
    public const string LifeRequestId = "570737dc751f263e1dddf5b3";
    /// <summary>
    /// Last gift list from a successful fetch. It is null after Awake and again right after
    /// _RefreshGiftNotification, and a failed or cancelled fetch leaves it unchanged, so every
    /// reader here checks it for null first.
    /// </summary>
    private List<IGiftModel> cachedGiftList;

    #region Static Method
    public static void GetLifeGifts (Action<List<IGiftModel>> onComplete) { Instance._GetLifeGifts(onComplete); }
    public static void LogGiftTransaction (GiftRequestModel model) { 
        Instance._LogGiftTransaction(model); 
    }
    public static bool IsAlreadySentToday (string friendId, string giftId)
    {
        return Instance._IsAlreadySentToday(friendId, giftId);    
    }

    public static void RefreshGiftNotification (Action<List<IGiftModel>> onComplete)
    {
        Instance._RefreshGiftNotification(onComplete);
    }

    public static void GetHelpGifts (string worldId, Action<List<IGiftModel>> onComplete)
    {
        Instance._GetHelpGifts(worldId, onComplete);
    }

    public static void GetHelpRequests (Action<List<IGiftModel>> onComplete)
    {
        Instance._GetHelpRequests(onComplete);
    }

    public static void DeleteOldRequest (Action onDeleteComplete)
    {
        Instance._DeleteOldRequest(onDeleteComplete);
    }

    public static void GetPendingSentHelpRequest (Action<List<IGiftModel>> onComplete)
    {
        Instance._GetPendingSentHelpRequest(onComplete);
    }
    #endregion

    /// <summary>
    /// Kept across scene loads so the cache and the login subscription outlive the scene that
    /// created it.
    /// </summary>
    void Awake () {
        DontDestroyOnLoad(this);
        cachedGiftList = null;
    }

    /// <summary>
    /// Paired with the Unsubscribe in OnDestroy, which passes the same method group so that the
    /// same handler is removed.
    /// </summary>
    void Start()
    {
        SubscribeEvent();        
    }

    void OnDestroy ()
    {
        UnsubscribeEvent();
    }

    void SubscribeEvent()
    {
        AsyncCallManager.Instance.Subscribe<OnLoggedInQueue>(GetGiftNotificationStream);
    }

    void UnsubscribeEvent()
    {
        AsyncCallManager.Instance.Unsubscribe<OnLoggedInQueue>(GetGiftNotificationStream);
    }

    /// <summary>
    /// The cache is cleared before the fetch is queued. If the fetch fails, or is skipped because
    /// the player is not logged in, onComplete receives null instead of an older list.
    /// </summary>
    void _RefreshGiftNotification (Action<List<IGiftModel>> onComplete)
    {
        cachedGiftList = null;

        AsyncCallManager.Instance.QueueAsync(GetGiftNotificationStream, null, (obj) =>
        {
            if (onComplete != null)
            {
                onComplete(cachedGiftList);
            }
        }, 10);
    }

    /// <summary>
    /// Queued with 20 rather than the 10 the fetch methods use. onComplete takes no arguments
    /// because the only result is the archiving side effect.
    /// </summary>
    void _DeleteOldRequest(Action onComplete)
    {
        AsyncCallManager.Instance.QueueAsync(DeleteAllOldHelpRequestStream, null, (a) =>
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }, 20);
    }

    /// <summary>
    /// Calls TimeUtil.IsUniqueToday with true on the key ItemId + friend id, once per recipient,
    /// and ignores the return value. _IsAlreadySentToday builds the same key with gift id first, so
    /// item "g" logged for friend "f1" is looked up later under "gf1".
    /// </summary>
    void _LogGiftTransaction (GiftRequestModel model) {
        foreach (string s in model.FriendIds) {
            TimeUtil.IsUniqueToday(model.ItemId + s, true);
        }
    }

    /// <summary>
    /// Returns the negation of IsUniqueToday called with false on giftId + friendID, the key layout
    /// that _LogGiftTransaction records with true.
    /// </summary>
    bool _IsAlreadySentToday (string friendID, string giftId)
    {
        return !TimeUtil.IsUniqueToday(giftId + friendID, false);
    }

    /// <summary>
    /// Waits for a fresh fetch, then keeps only gifts whose item id is LifeGiftId and whose status
    /// is Ended. A null cache gives the callback an empty list, not null.
    /// </summary>
    void _GetLifeGifts(Action<List<IGiftModel>> onComplete)
    {
        AsyncCallManager.Instance.QueueAsync(GetGiftNotificationStream, null, (obj) =>
        {
            if (onComplete != null)
            {
                List<IGiftModel> lifes = new List<IGiftModel>();
                if (cachedGiftList != null)
                {
                    lifes = cachedGiftList.Where(gift => gift.Item.Id == LifeGiftId && gift.Status == GiftStatus.Ended).ToList();
                }

                Debug.Log("<color=orange>Gift life count : " + lifes.Count + "</color>");
                onComplete(lifes);
            }
        }, 10);
    }

    /// <summary>
    /// Help gifts are matched on item Name against worldId, not on item id, and must be Ended.
    /// HelpGift also treats the item name as the world id when it adds help.
    /// </summary>
    void _GetHelpGifts (string worldId, Action<List<IGiftModel>> onComplete)
    {
        AsyncCallManager.Instance.QueueAsync(GetGiftNotificationStream, null, delegate(bool obj)
        {
            if (onComplete != null)
            {
                List<IGiftModel> helps = new List<IGiftModel>();
                if (cachedGiftList != null)
                {
                    helps = cachedGiftList.Where(gift => gift.Item.Name == worldId && gift.Status == GiftStatus.Ended).ToList();
                }

                Debug.Log("<color=orange>Gift help count : " + helps.Count + "</color>");
                onComplete(helps);
            }
        }, 10);
    }

    /// <summary>
    /// Incoming requests are pending gifts not sent by the current player. Because of short-circuit
    /// evaluation, the player profile is read only for gifts that are already Pending.
    /// </summary>
    void _GetHelpRequests (Action<List<IGiftModel>> onComplete)
    {
        AsyncCallManager.Instance.QueueAsync(GetGiftNotificationStream, null, (obj) =>
            {
                if (onComplete != null)
                {
                    List<IGiftModel> helps = new List<IGiftModel>();
                    if (cachedGiftList != null)
                    {
                        helps = cachedGiftList.Where(gift => gift.Status == GiftStatus.Pending 
                        && gift.Sender.Id != KSAdapter.GetPlayerProfileModel().ID).ToList();
                    }

                    Debug.Log("<color=orange>Request help count : " + helps.Count + "</color>");
                    onComplete(helps);
                }
            }, 10);
    }

    /// <summary>
    /// Collects every non-empty World.HelpId, then keeps pending gifts whose item id equals one of
    /// them. For example, HelpIds "a", "" and "b" give ["a","b"]: a pending gift with item "b" is
    /// kept and an ended gift with item "a" is dropped. Unlike _GetHelpRequests, the sender is not
    /// checked.
    /// </summary>
    void _GetPendingSentHelpRequest (Action<List<IGiftModel>> onComplete)
    {
        AsyncCallManager.Instance.QueueAsync(GetGiftNotificationStream, null, (obj) =>
            {
                if (onComplete != null)
                {
                    World[] worlds = World.GetAll();
                    List<string> helpIds = new List<string>(worlds.Length);

                    for (int i = 0; i < worlds.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(worlds[i].HelpId))
                        {
                            helpIds.Add(worlds[i].HelpId);
                        }
                    }

                    List<IGiftModel> helps = new List<IGiftModel>();
                    if (cachedGiftList != null)
                    {
                        helps = cachedGiftList.Where(gift => gift.Status == GiftStatus.Pending
                        && helpIds.Any(x => x == gift.Item.Id)).ToList();
                    }

                    Debug.Log("<color=orange>Pending request help count : " + helps.Count + "</color>");
                    onComplete(helps);
                }
            }, 10);
    }

    /// <summary>
    /// Runs the fetch directly instead of through the queue, then archives old requests. All
    /// pending gifts go to the coroutine together with the help id list, and the coroutine skips
    /// gifts whose item id is not a help id. When nothing is pending, the outer observer emits and
    /// completes at once. Otherwise it emits from the onNext handler of the coroutine observable.
    /// </summary>
    IObservable<Unit> DeleteAllOldHelpRequestStream (EventParam e)
    {
        Debug.Log("<color=orange>Deleting old helo request</color>");

        return Observable.Create<Unit>(observer =>
        {
            GetGiftNotificationStream(null).Subscribe(obj =>
                {
                    World[] worlds = World.GetAll();
                    List<string> helpIds = new List<string>(worlds.Length);

                    for (int i = 0; i < worlds.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(worlds[i].HelpId))
                        {
                            helpIds.Add(worlds[i].HelpId);
                        }
                    }

                    List<IGiftModel> giftModel = new List<IGiftModel>();
                    if (cachedGiftList != null)
                    {
                        giftModel = cachedGiftList.Where(gift => gift.Status == GiftStatus.Pending).ToList();
                    }

                    if (giftModel != null && giftModel.Count > 0)
                    {
                        Debug.Log("Trying to archive gift");

                        Observable.FromCoroutine<Unit>((coroutineObserver, cancellationToken) => DeleteRequestCoroutine(helpIds, giftModel))
                          .Subscribe(obj2 => {
                              observer.OnNext(Unit.Default);
                              observer.OnCompleted();
                          });          
                    }
                    else
                    {
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    }
                }
            );

            return Disposable.Empty;
        });
    }

    /// <summary>
    /// Carries the gift id to DeleteOldRequestStream, which casts its EventParam to this type. The
    /// parameterless constructor leaves giftId null.
    /// </summary>
    private class DeleteOldRequestParam : EventParam
    {
        public string giftId;

        public DeleteOldRequestParam() { }

        public DeleteOldRequestParam (string id) { giftId = id; }

    }

    /// <summary>
    /// Each yield waits for the current archive stream to finish before the loop moves on, so
    /// archive calls run one after another, never in parallel. Gifts whose item id is not in
    /// helpIds are skipped.
    /// </summary>
    System.Collections.IEnumerator DeleteRequestCoroutine (List<string> helpIds, List<IGiftModel> giftModel)
    {
        for (int i = 0; i < giftModel.Count; i++)
        {
            if (helpIds.Any(id => { return id == giftModel[i].Item.Id; }))
            {
                Debug.Log ("Deleting Request of : " + giftModel[i].ToString ());
                yield return DeleteOldRequestStream(new DeleteOldRequestParam(giftModel[i].Id)).ToYieldInstruction();
            }
        }

        yield return null;
    }

    /// <summary>
    /// Callers must pass a DeleteOldRequestParam. Any other EventParam makes the cast throw, and
    /// null produces a null param that fails when giftId is read.
    /// </summary>
    IObservable<Unit> DeleteOldRequestStream(EventParam e)
    {
        DeleteOldRequestParam param = (DeleteOldRequestParam) e;
        return Observable.Create<Unit>(observer =>
            {
                KS.Gifting.ArchiveGift(param.giftId, result =>
                    {
                        if (result.IsSuccess)
                        {
                            Debug.Log ("Succesfully delete request of " + param.giftId);
                        }
                        else
                        {
                            Debug.Log ("Failed delete request of " + param.giftId + " " + result.Error.ToString());
                        }

                        // Success and failure both emit and complete, so one failed archive does
                        // not stop the coroutine from moving on to the next gift.
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    });

                return Disposable.Empty;
            });
    }

    /// <summary>
    /// When not logged in, the stream completes at once and leaves the cache untouched. Otherwise
    /// the cache is replaced only when both Error and Cancelled are null. On failure the previous
    /// list stays, and the observer emits in either case.
    /// </summary>
    IObservable<Unit> GetGiftNotificationStream(EventParam e)
    {
        return Observable.Create<Unit>(observer =>
            {
                Debug.Log("<color=orange>Fetching gift notification</color>");
                if (!KS.IsLogin)
                {
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                    return Disposable.Empty;
                }

                KS.Gifting.GetGiftNotification(result =>
            {
                Debug.Log("<color=orange>Fetching gift notification complete</color>");
                if (result.Error == null)
                {
                    if (result.Cancelled == null)
                    {
                        cachedGiftList = result.GiftList;
                    }
                }

                if (cachedGiftList != null)
                {
                    foreach (var n in cachedGiftList)
                    {
                        Debug.Log("<color=orange>Fetching gift " + n.ToString() + "</color>");
                    }
                }

                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            });

                return Disposable.Empty;
            });
    }
}
