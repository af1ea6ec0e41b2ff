/*
 * Keeps the claimed help gifts for each world map id. The log is loaded from Storage in Awake,
 * starting from an empty dictionary, and the whole dictionary is written back after every
 * addition.
 */
using KadoSaku.Api;
using Mercury.Util.Storage;
using System.Collections.Generic;
using Utilities;

public class HelpGiftLogger : MonoBehaviourSingleton<HelpGiftLogger>
{
    private const string GiftLogSaveName = "GiftLogSaveName20165468";
    private Dictionary<string, List<IGiftModel>> giftLog;

    void Awake()
    {
        DontDestroyOnLoad(this);
        giftLog = Storage.Deserialize(GiftLogSaveName, new Dictionary<string, List<IGiftModel>>());
    }

    /// <summary>
    /// An unseen world id gets a new list. The same gift added twice is appended twice, not merged.
    /// </summary>
    public void SaveGiftLog(string worldMapId, IGiftModel giftModel)
    {
        if (giftLog.ContainsKey(worldMapId))
        {
            giftLog[worldMapId].Add(giftModel);
        }
        else
        {
            List<IGiftModel> arr = new List<IGiftModel>();
            arr.Add(giftModel);
            giftLog.Add(worldMapId, arr);
        }

        Storage.Serialize(GiftLogSaveName, giftLog);
    }

    /// <summary>
    /// Returns the stored list itself, so a caller's edits change the log. An unknown id returns
    /// null rather than an empty list.
    /// </summary>
    public List<IGiftModel> GetWorldHelpGifter (string worldMapId) {
        if (giftLog.ContainsKey(worldMapId))
        {
            return giftLog[worldMapId];
        }
        return null;
    }
}
