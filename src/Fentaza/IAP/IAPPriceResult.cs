/*
 * The result of a price query; it adds nothing to IAPResult.
 */
namespace Fentaza.IAP
{
    public class IAPPriceResult : IAPResult
    {
    }
}
