/*
 * Exercises shared helpers of the game: the queued async call manager, the once-a-day key check,
 * pop-up auto-close timing and image downloads. Each test restarts the scene through
 * GameTest.Start and advances game time with GameLoop. The async calls are finished by hand,
 * because each queued call records its name and keeps its observer until the test makes it fail or
 * complete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CustomEventQueue;
using Mercury.Util;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Xunit;

public class FrameworkTests : GameTest
{
    [Fact]
    public void QueuedCallsRunOneAtATimeHighestPriorityFirstPastFailures()
    {
        Start();
        List<string> runs = new List<string>();
        List<IObserver<Unit>> pending = new List<IObserver<Unit>>();
        // Each call records its name when it starts and stores its observer without ever
        // finishing, so pending[i] lets the test end the i-th call that started.
        Func<EventParam, IObservable<Unit>> Call(string name) => e => Observable.Create<Unit>(o =>
        {
            runs.Add(name);
            pending.Add(o);
            return Disposable.Empty;
        });
        AsyncCallManager.Instance.QueueAsync(Call("first"), null, ok => runs.Add("first " + ok));
        AsyncCallManager.Instance.QueueAsync(Call("low"), null, null, 1);
        AsyncCallManager.Instance.QueueAsync(Call("high"), null, null, 10);
        // Only "first" has started, because nothing else was running when it was queued; "low" and
        // "high" wait while it is unfinished.
        Assert.Equal(new[] { "first" }, runs);
        // Failing "first" runs its callback with false, then starts "high" (priority 10) before
        // "low" (priority 1), even though "low" was queued earlier.
        pending[0].OnError(new Exception("lost"));
        Assert.Equal(new[] { "first", "first False", "high" }, runs);
        // pending[1] is the observer of "high"; completing it lets "low" start as the fourth
        // entry.
        pending[1].OnCompleted();
        Assert.Equal("low", runs[3]);
    }

    [Fact]
    public void OnlyARecordedKeyIsSentToday()
    {
        Start();
        // A false second argument only checks the key, so the later true call still sees it as new
        // and records it.
        Assert.True(TimeUtil.IsUniqueToday("k", false));
        Assert.True(TimeUtil.IsUniqueToday("k", true));
        Assert.False(TimeUtil.IsUniqueToday("k", false));
        // Storing yesterday's date under "today_k" makes the key count as unsent again.
        PlayerPrefs.SetString("today_k", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
        Assert.True(TimeUtil.IsUniqueToday("k", false));
    }

    [Fact]
    public void APopUpClosesByItselfOnlyWhenAskedAndNotOverANewerOne()
    {
        Start();
        UIEvent.OpenPopUp("a", "stays", false);
        GameLoop.Run(PopUpUI.AutoCloseTime + 0.5f);
        Assert.Equal("a: stays", PopUp);
        UIEvent.OpenPopUp("b", "goes", true);
        GameLoop.Run(1.5f);
        // "c" still shows 2.5 seconds after "b" opened, so the timer of "b" does not close the
        // newer pop-up; 2.5 seconds after "c" opened, it has closed itself.
        UIEvent.OpenPopUp("c", "newer", true);
        GameLoop.Run(1f);
        Assert.Equal("c: newer", PopUp);
        GameLoop.Run(1.5f);
        Assert.Null(PopUp);
    }

    [Fact]
    public void ADownloadedPictureIsShownAndAFailedOneLeavesTheImage()
    {
        Start();
        Image image = new GameObject("picture").AddComponent<Image>();
        string file = Path.GetTempFileName();
        ImageDownloader.DownloadImage(image, new Uri(file).AbsoluteUri, false);
        WaitFor(() => image.sprite != null);
        Assert.Equal(Path.GetFileName(file), image.sprite.name);
        File.Delete(file);
        // The deleted file name plus "x" gives a URI that cannot load, so the failure is logged
        // and the earlier sprite stays.
        ImageDownloader.DownloadImage(image, new Uri(file + "x").AbsoluteUri, false);
        WaitFor(() => log.ToString().Contains("Image download failed"));
        Assert.Equal(Path.GetFileName(file), image.sprite.name);
    }

    /// <summary>
    /// Polls up to 500 times, sleeping 10 ms and stepping one frame each time, then asserts the
    /// condition, so a timeout fails the test.
    /// </summary>
    static void WaitFor(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            System.Threading.Thread.Sleep(10);
            GameLoop.Frame();
        }
        Assert.True(done());
    }
}
