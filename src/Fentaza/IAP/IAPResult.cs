/*
 * The base of every store result: a success flag and an error text.
 */
namespace Fentaza.IAP
{
    public class IAPResult
    {
        public bool IsSuccess { get; set; }
        public string Error { get; set; }
    }
}
