/*
 * A list entry for another player's pending help request; claiming it accepts the gift, which
 * sends the help. A popup that does not close on its own is shown first. ProcessResult then opens
 * a success or failure popup, and on success it also sends the analytics event and raises
 * OnClaimed.
 */
using System;
using KadoSaku.Api;
using Analytics;
using CustomEventQueue;
using UniRx;

public class HelpRequest : GiftItem
{

    public override void Claim()
    {
        ClaimGift(null).Subscribe();
    }

    public override IObservable<Unit> ClaimGift(EventParam e)
    {
        return Observable.Create<Unit>(observer =>
            {
                UIEvent.OpenPopUp(
                    Localization.Get("ui.please_wait"),
                    Localization.Get("ui.sending_help"),
                    closeAutomatically: false
                );

                // Error is only logged. IsSuccess alone decides the branch in ProcessResult, and
                // the observer emits and completes in both cases.
                KS.Gifting.AcceptGift(model.Id, result =>
                    {
                        if (result.Error != null)
                        {
                            UnityEngine.Debug.LogError(result.Error.ToString());
                        }
                        ProcessResult(result.IsSuccess);
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    });

                return UniRx.Disposable.Empty;
            });
    }

    private void ProcessResult(bool result)
    {
        if (result)
        {
            AnalyticsManager.SendSocialShare(SocialSource.unlockWorld, 1);

            if (OnClaimed != null)
            {
                OnClaimed(this);
            }

            UIEvent.OpenPopUp(Localization.Get("ui.success"), Localization.Get("ui.help_send_success"), true);
        }
        else
        {
            UIEvent.OpenPopUp(Localization.Get("ui.fail"), Localization.Get("ui.help_send_fail"), true);
        }
    }

}
