/// <summary>
/// A plain window that Scene pairs with ClaimRequestController and HelpGift rows.
/// </summary>
public class ClaimRequestUI : UIWindow
{
}
