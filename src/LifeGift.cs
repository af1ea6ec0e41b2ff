/*
 * A list entry for a life sent by a friend. Claiming shows a popup that stays open, then archives
 * or accepts the gift depending on its type. On success it adds one stamina to the save, sends the
 * analytics event, raises OnClaimed and shows a success popup.
 */
using System;
using Analytics;
using KadoSaku.Api;
using UnityEngine;
using CustomEventQueue;
using UniRx;

public class LifeGift : GiftItem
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
                Localization.Get("ui.claiming_life"),
                closeAutomatically: false
                );

                // Monologue gifts are archived and Dialogue gifts are accepted. Both paths end in
                // ProcessResult and then complete the observer.
                if (model.Type == GiftType.Monologue)
                {
                    KS.Gifting.ArchiveGift(model.Id, result =>
                        {
                            if (result.Error != null)
                            {
                                UnityEngine.Debug.LogError(result.Error.ToString());
                            }
                            ProcessResult(result.IsSuccess);
                            observer.OnNext(Unit.Default);
                            observer.OnCompleted();
                        });
                }
                else if (model.Type == GiftType.Dialogue)
                {
                    // Unlike the archive path, errors are not logged here; only IsSuccess reaches
                    // ProcessResult.
                    KS.Gifting.AcceptGift(model.Id, result =>
                        {
                            ProcessResult(result.IsSuccess);
                            observer.OnNext(Unit.Default);
                            observer.OnCompleted();
                        });
                }
                else
                {
                    // For any other gift type only the error popup opens. ProcessResult is not
                    // called, so no stamina is added.
                    UIEvent.OpenPopUp(Localization.Get("ui.error"), Localization.Get("ui.undefined_gift"), true);
                }

                return UniRx.Disposable.Empty;
            });
    }

    /// <summary>
    /// Stamina is added before OnClaimed is raised and before the success popup opens.
    /// </summary>
    private void ProcessResult(bool result)
    {
        if (result)
        {
            AddStamina();
            
            AnalyticsManager.SendSocialShare(SocialSource.getLives, 1);

            if (OnClaimed != null)
            {
                OnClaimed(this);
            }

            UIEvent.OpenPopUp(Localization.Get("ui.success"), Localization.Get("ui.life_claim_success"), true);
        }
        else
        {
            UIEvent.OpenPopUp(Localization.Get("ui.fail"), Localization.Get("ui.life_claim_fail"), true);
        }
    }

    private void AddStamina()
    {
        SaveGame.AddStamina(1);
    }

}
