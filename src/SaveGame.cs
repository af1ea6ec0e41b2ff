using UnityEngine;

/// <summary>
/// The player's gold and stamina, kept in PlayerPrefs. A change is saved at once while autoSave is
/// on, else on the next Save.
/// </summary>
public static class SaveGame
{
    public static bool autoSave = true;
    static int? unsavedGold;
    static int? unsavedStamina;

    public static int gold
    {
        get { return unsavedGold ?? PlayerPrefs.GetInt("gold"); }
        set
        {
            unsavedGold = value;
            if (autoSave)
            {
                Save();
            }
        }
    }

    public static void AddStamina(int amount)
    {
        unsavedStamina = (unsavedStamina ?? PlayerPrefs.GetInt("stamina")) + amount;
        if (autoSave)
        {
            Save();
        }
    }

    public static void Save()
    {
        PlayerPrefs.SetInt("gold", gold);
        PlayerPrefs.SetInt("stamina", unsavedStamina ?? PlayerPrefs.GetInt("stamina"));
        unsavedGold = unsavedStamina = null;
        PlayerPrefs.Save();
        Debug.Log("Saved: gold " + PlayerPrefs.GetInt("gold") + ", stamina " + PlayerPrefs.GetInt("stamina"));
    }
}
