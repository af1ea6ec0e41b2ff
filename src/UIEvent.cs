/*
 * Static events let code ask for popups, loading indicators and screen changes without holding a
 * reference to the windows that show them. Each raise method invokes its event only when there is
 * a subscriber, so with none the call does nothing.
 */
using System;

/// <summary>
/// UI requests; the windows in the scene that show them subscribe here.
/// </summary>
public static class UIEvent
{
    public static event Action<string, string, bool> OpenPopUpE;
    public static event Action StartSimpleLoadingE;
    public static event Action FinishSimpleLoadingE;
    public static event Action OpenRequestLivesE;
    public static event Action EnterWorldMapE;
    public static event Action EnterMainMenuE;

    /// <summary>
    /// Passes closeAutomatically through unchanged; RequestLivesController passes false for a wait
    /// message and true for results.
    /// </summary>
    public static void OpenPopUp(string title, string message, bool closeAutomatically)
    {
        if (OpenPopUpE != null)
        {
            OpenPopUpE(title, message, closeAutomatically);
        }
    }

    /// <summary>
    /// Start and finish are separate events, so subscribers must pair them.
    /// </summary>
    public static void StartSimpleLoading()
    {
        if (StartSimpleLoadingE != null)
        {
            StartSimpleLoadingE();
        }
    }

    public static void FinishSimpleLoading()
    {
        if (FinishSimpleLoadingE != null)
        {
            FinishSimpleLoadingE();
        }
    }

    public static void OpenRequestLives()
    {
        if (OpenRequestLivesE != null)
        {
            OpenRequestLivesE();
        }
    }

    public static void EnterWorldMap()
    {
        if (EnterWorldMapE != null)
        {
            EnterWorldMapE();
        }
    }

    /// <summary>
    /// Raises EnterMainMenuE despite the method's name.
    /// </summary>
    public static void OpenMainMenu()
    {
        if (EnterMainMenuE != null)
        {
            EnterMainMenuE();
        }
    }
}
