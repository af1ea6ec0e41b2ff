/*
 * The result of an item query; it adds nothing to IAPResult.
 */
namespace Fentaza.IAP
{
    public class IAPItemResult : IAPResult
    {
    }
}
