/*
 * A generic callback that is handed one result of type T.
 */
namespace Fentaza.IAP
{
    public delegate void IAPDelegate<T>(T result);
}
