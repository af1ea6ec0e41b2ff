using UnityEngine;

/// <summary>
/// A window whose content is shown and hidden; its own GameObject stays active, so handlers it
/// attaches in OnEnable stay attached while it is closed.
/// </summary>
public class UIWindow : BaseUIItem
{
    public GameObject content;

    public void Activate()
    {
        content.SetActive(true);
        if (OnActivated != null)
        {
            OnActivated(this);
        }
    }

    public void Deactivate()
    {
        content.SetActive(false);
        if (OnDeactivated != null)
        {
            OnDeactivated(this);
        }
    }
}
