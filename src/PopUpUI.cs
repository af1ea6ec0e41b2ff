using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows UIEvent.OpenPopUp's title and message; when asked, it closes by itself after a short wait.
/// </summary>
public class PopUpUI : UIWindow
{
    public const float AutoCloseTime = 2f;

    public Text title;
    public Text message;
    int shown;

    void OnEnable()
    {
        UIEvent.OpenPopUpE += Open;
    }

    void OnDisable()
    {
        UIEvent.OpenPopUpE -= Open;
    }

    void Open(string title, string message, bool closeAutomatically)
    {
        this.title.text = title;
        this.message.text = message;
        Activate();
        shown++;
        if (closeAutomatically)
        {
            StartCoroutine(CloseLater(shown));
        }
    }

    IEnumerator CloseLater(int popUp)
    {
        yield return new WaitForSeconds(AutoCloseTime);
        // A pop-up opened since then stays.
        if (popUp == shown)
        {
            Deactivate();
        }
    }
}
