/// <summary>
/// A plain window that Scene pairs with AnswerRequestController and HelpRequest rows.
/// </summary>
public class AnswerRequestUI : UIWindow
{
}
