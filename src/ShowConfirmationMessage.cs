using System;
using Mercury.Event;

/// <summary>
/// Asks the confirmation dialog to show; Yes runs yesCallback.
/// </summary>
public class ShowConfirmationMessage : BaseMessage
{
    public string title;
    public string message;
    public Action yesCallback;
}
