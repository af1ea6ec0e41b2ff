using KadoSaku.Api;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row for one friend, marked when the friend is to be asked.
/// </summary>
public class FriendItem : MonoBehaviour
{
    public IPlayerModel model;
    public bool marked;
    public Text playerName;
    public Text markLabel;

    public void SetData(IPlayerModel model)
    {
        this.model = model;
        playerName.text = model.Name;
    }

    public void Mark()
    {
        marked = true;
        markLabel.text = "[x]";
    }

    public void UnMark()
    {
        marked = false;
        markLabel.text = "[ ]";
    }
}
