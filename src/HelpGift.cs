/*
 * A list entry for a help gift received from another player. It shows the giver's name and photo,
 * and claiming it archives the gift. On success it adds one help to the world whose id is the gift
 * item's name, logs the gift in HelpGiftLogger under that world, sends the analytics event, raises
 * OnClaimed and shows a success popup. On failure only a failure popup appears.
 */
using System;
using KadoSaku.Api;
using UnityEngine;
using Utilities;
using Analytics;
using CustomEventQueue;
using UniRx;

public class HelpGift : GiftItem
{

    public override void SetData(IGiftModel model)
    {
        base.SetData(model);
        playerName.text = model.Giver.Name;
    }

    public override void Claim ()
    {
        // Subscribes with no handlers, so the archive starts at once and its result is handled
        // only inside ProcessResult.
        ClaimGift(null).Subscribe();
    }

    public override IObservable<Unit> ClaimGift(EventParam e)
    {
        return Observable.Create<Unit>(observer =>
            {
                KS.Gifting.ArchiveGift(model.Id, result =>
                    {
                        if (result.Error != null)
                        {
                            Debug.LogError(result.Error.ToString());
                        }
                        ProcessResult(result.IsSuccess);
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    });

                return UniRx.Disposable.Empty;
            });
    }

    protected override void LoadPicture()
    {
        ImageDownloader.DownloadImage(playerPicture, model.Giver.PhotoURL, true);
    }

    private void ProcessResult(bool result)
    {
        if (result)
        {
            AddHelp();
            HelpGiftLogger.Instance.SaveGiftLog(model.Item.Name, model);

            AnalyticsManager.SendSocialShare(SocialSource.getHelp, 1);

            if (OnClaimed != null)
            {
                OnClaimed(this);
            }

            UIEvent.OpenPopUp(Localization.Get("ui.success"), Localization.Get("ui.help_claim_success"), true);
        }
        else
        {
            UIEvent.OpenPopUp(Localization.Get("ui.fail"), Localization.Get("ui.help_claim_fail"), true);
        }
    }

    private void AddHelp()
    {
        World.Get(model.Item.Name).AddHelp(1);
        Debug.Log(model.Item.Name + " help added");
    }

}
