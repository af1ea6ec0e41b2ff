/// <summary>
/// A plain window that Scene pairs with ClaimLivesController and LifeGift rows.
/// </summary>
public class ClaimLivesUI : UIWindow
{
}
