/*
 * A purchase result that also carries the id of the item.
 */
namespace Fentaza.IAP
{
    public class IAPTransactionResult : IAPResult
    {
        public string ItemId { get; set; }
    }
}
