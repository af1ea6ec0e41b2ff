/*
 * Two in-app purchase contracts: IIAP hands each result to an optional callback passed with the
 * call, while IIAPService reports results through events and exposes read-only state flags.
 */
using System;

namespace Fentaza.IAP
{
    public interface IIAP
    {
        /// <summary>
        /// Every callback defaults to null, so a caller may start an operation without receiving
        /// its result.
        /// </summary>
        void Init(IAPDelegate<IAPResult> callback = null);
        void Purchase(string itemId, IAPDelegate<IAPTransactionResult> callback = null);
        void RestorePurchase(IAPDelegate<IAPRestoreResult> callback = null);
        void GetLocalizedPrice(string itemId, IAPDelegate<IAPPriceResult> callback = null);
    }

    public interface IIAPService
    {
        event EventHandler<IAPResult> onInitComplete;
        event EventHandler<IAPTransactionResult> onPurchaseComplete;
        event EventHandler<IAPItemResult> onPurchaseFailed;
        event EventHandler<IAPItemResult> onFakePurchase;

        event EventHandler<IAPRestoreResult> onRestoreComplete;
        event EventHandler<IAPPriceResult> onGetPrice;

        /// <summary>
        /// These flags let callers check initialization, readiness and purchase progress without
        /// subscribing to the events.
        /// </summary>
        bool IsInitInProcess { get; }
        bool IsIAPready { get; }
        bool IsIAPinProcess { get; }

        void Init();
        void Destroy();
        void Purchase(string itemID);
        void Restore();
        void GetLocalizedPrice(string itemID);
    }


}
