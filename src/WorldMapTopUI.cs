/*
 * Top window shown on the world map: it activates and takes back-button focus when the world map
 * is entered, deactivates and releases focus on main-menu entry, and the back button opens the
 * main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldMapTopUI : UIWindow, IBackButtonResponder 
{
    // Unity
    private void OnDisable()
    {
        UIEvent.EnterWorldMapE -= Open;
        UIEvent.EnterMainMenuE -= Close;
    }

    private void OnEnable()
    {
        UIEvent.EnterWorldMapE += Open;
        UIEvent.EnterMainMenuE += Close;
    }

    private void Open()
    {
        Activate();
        UIRoot.RequestBackButtonInputFocus(this);
    }

    private void Close()
    {
        Deactivate();
        UIRoot.ReleaseBackButtonInputFocus(this);
    }

    public void OnBackButtonPressed()
    {
        UIEvent.OpenMainMenu();
    }
}
