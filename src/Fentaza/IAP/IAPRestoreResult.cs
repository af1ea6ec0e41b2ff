/*
 * The result of a restore; it adds nothing to IAPResult.
 */
namespace Fentaza.IAP
{
    public class IAPRestoreResult : IAPResult
    {
    }
}
