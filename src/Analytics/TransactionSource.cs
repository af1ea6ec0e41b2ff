/*
 * What a logged gold transaction was spent on.
 */
namespace Analytics
{
    public enum TransactionSource { refillStamina }
}
