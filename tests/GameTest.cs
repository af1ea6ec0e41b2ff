using System;
using System.IO;
using System.Linq;
using Fentaza.Ads;
using Fentaza.IAP;
using KadoSaku.Api;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scene on the sample server and drives it with the example's typed lines.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    protected readonly string prefsFile = Path.GetTempFileName();

    protected GameTest()
    {
        Console.SetOut(log);
        File.WriteAllText(prefsFile, "{}");
        TTAds.FailFills(false);
        TTIAP.answersPaid = false;
    }

    public void Dispose()
    {
        GameLoop.Reset();
        File.Delete(prefsFile);
    }

    /// <summary>
    /// A new start of the program; change edits the sample server.json first.
    /// </summary>
    protected void Start(Action<JObject> change = null, bool offline = false)
    {
        GameLoop.Reset();
        JObject server = JObject.Parse(File.ReadAllText("server.json"));
        if (change != null)
        {
            change(server);
        }
        PlayerPrefs.Load(prefsFile);
        KSServer.Load(server.ToString());
        Application.internetReachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        TTAds.InitAdsComplete = null;
        GameLoop.levelBuilder = Scene.Build;
        Scene.Build(0);
        GameLoop.Run(1f);
    }

    /// <summary>
    /// One typed line of the example, then a second of game time.
    /// </summary>
    protected void Do(string line)
    {
        Program.Run(line.Split(' '));
        GameLoop.Run(1f);
    }

    protected static GameObject Find(string name)
    {
        return Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject).First(g => g.name == name);
    }

    protected static bool IsOpen(string window)
    {
        return Find(window).GetComponent<UIWindow>().content.activeSelf;
    }

    /// <summary>
    /// Each row of the window as its texts joined by a space.
    /// </summary>
    protected static string[] Rows(string window)
    {
        Transform list = Find(window).GetComponent<UIWindow>().content.transform;
        return Enumerable.Range(0, list.childCount)
            .Select(i => string.Join(" ", list.GetChild(i).gameObject.GetComponentsInChildren().Select(t => t.text)))
            .ToArray();
    }

    protected static string PopUp
    {
        get { return IsOpen("PopUp") ? Rows("PopUp")[0] + ": " + Rows("PopUp")[1] : null; }
    }

    protected static int Pref(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    protected static IGiftModel[] ServerGifts()
    {
        IGiftModel[] gifts = null;
        KS.Gifting.GetGiftNotification(r => gifts = r.GiftList.ToArray());
        GameLoop.Run(0.1f);
        return gifts;
    }
}

static class TestExtensions
{
    public static Text[] GetComponentsInChildren(this GameObject go)
    {
        return go.GetComponents<Text>().Concat(Enumerable.Range(0, go.transform.childCount)
            .SelectMany(i => go.transform.GetChild(i).gameObject.GetComponentsInChildren())).ToArray();
    }
}
