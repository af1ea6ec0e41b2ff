/// <summary>
/// Implemented by objects that respond to a back-button press.
/// </summary>
public interface IBackButtonResponder
{
    void OnBackButtonPressed();
}
