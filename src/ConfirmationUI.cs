/*
 * While enabled, the dialog listens on Messenger for ShowConfirmationMessage. Each message fills
 * its title and text, replaces the stored yes callback and opens the dialog. Yes closes the dialog
 * before running the callback, so a callback that asks for another confirmation leaves the dialog
 * open and refilled.
 */
using System;
using Mercury.Event;
using UnityEngine.UI;

/// <summary>
/// The dialog for ShowConfirmationMessage: Yes closes it and runs yesCallback, No only closes it.
/// </summary>
public class ConfirmationUI : UIWindow
{
    public Text title;
    public Text message;
    Action yesCallback;

    void OnEnable()
    {
        Messenger.Instance.Subscribe<ShowConfirmationMessage>(Open);
    }

    void OnDisable()
    {
        Messenger.Instance.Unsubscribe<ShowConfirmationMessage>(Open);
    }

    bool Open(BaseMessage message)
    {
        ShowConfirmationMessage confirmation = (ShowConfirmationMessage)message;
        title.text = confirmation.title;
        this.message.text = confirmation.message;
        yesCallback = confirmation.yesCallback;
        Activate();
        // Messenger ignores what handlers return.
        return false;
    }

    public void Yes()
    {
        Deactivate();
        if (yesCallback != null)
        {
            yesCallback();
        }
    }

    public void No()
    {
        Deactivate();
    }
}
