// Stand-in for the store's billing service behind Fentaza.IAP.IIAP: nothing is ever paid. Every
// purchase answers unpaid; only a test's own call can make it answer paid.
using UnityEngine;

namespace Fentaza.IAP
{
    public class TTIAP : IIAP
    {
        internal static bool answersPaid;

        public void Init(IAPDelegate<IAPResult> callback = null)
        {
            Answer(callback, new IAPResult { IsSuccess = true });
        }

        public void Purchase(string itemId, IAPDelegate<IAPTransactionResult> callback = null)
        {
            Answer(callback, new IAPTransactionResult { IsSuccess = answersPaid, ItemId = itemId, Error = answersPaid ? null : "not paid" });
        }

        public void RestorePurchase(IAPDelegate<IAPRestoreResult> callback = null)
        {
            Answer(callback, new IAPRestoreResult { IsSuccess = false, Error = "nothing was bought" });
        }

        public void GetLocalizedPrice(string itemId, IAPDelegate<IAPPriceResult> callback = null)
        {
            Answer(callback, new IAPPriceResult { IsSuccess = false, Error = "no store prices" });
        }

        static void Answer<T>(IAPDelegate<T> callback, T result)
        {
            if (callback != null)
            {
                GameLoop.Post(() => callback(result));
            }
        }
    }
}
