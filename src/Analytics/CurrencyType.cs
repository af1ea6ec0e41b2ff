/*
 * The currency named in transaction analytics; gold is its only value.
 */
namespace Analytics
{
    public enum CurrencyType { gold }
}
