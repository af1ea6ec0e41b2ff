using System;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A world of the map, read from Resources/worlds. The first world is unlocked; each world after it
/// can be unlocked once the one before it is, with the help friends send for its HelpId.
/// </summary>
public class World
{
    static World[] worlds;

    public string Id;
    public string HelpId;

    public static World[] GetAll()
    {
        if (worlds == null)
        {
            worlds = JsonConvert.DeserializeObject<World[]>(Resources.Load<TextAsset>("worlds").text);
        }
        return worlds;
    }

    public static World Get(string id)
    {
        return GetAll().FirstOrDefault(w => w.Id == id);
    }

    /// <summary>
    /// Unlocked: the first world, or one saved as unlocked.
    /// </summary>
    public bool Status
    {
        get { return Index == 0 || PlayerPrefs.GetInt("world_unlocked_" + Id) == 1; }
    }

    public bool CanUnlock
    {
        get { return Index > 0 && GetAll()[Index - 1].Status; }
    }

    public void AddHelp(int amount)
    {
        PlayerPrefs.SetInt("world_help_" + Id, PlayerPrefs.GetInt("world_help_" + Id) + amount);
        Debug.Log(Id + " help count: " + PlayerPrefs.GetInt("world_help_" + Id));
    }

    int Index
    {
        get { return Array.IndexOf(GetAll(), this); }
    }
}
