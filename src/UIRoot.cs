using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The back key goes to the last responder that asked for it and has not released it.
/// </summary>
public class UIRoot : HiddenSingleton<UIRoot>
{
    readonly List<IBackButtonResponder> responders = new List<IBackButtonResponder>();

    public static void RequestBackButtonInputFocus(IBackButtonResponder responder)
    {
        List<IBackButtonResponder> responders = Instance.responders;
        responders.Remove(responder);
        responders.Add(responder);
    }

    public static void ReleaseBackButtonInputFocus(IBackButtonResponder responder)
    {
        Instance.responders.Remove(responder);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && responders.Count > 0)
        {
            responders[responders.Count - 1].OnBackButtonPressed();
        }
    }
}
