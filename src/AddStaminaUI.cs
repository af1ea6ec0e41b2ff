/// <summary>
/// A window with only UIWindow's behaviour; Scene adds an AddStaminaController beside it.
/// </summary>
public class AddStaminaUI : UIWindow
{
}
