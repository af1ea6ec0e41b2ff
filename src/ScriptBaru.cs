/*
 * Runs a four-step startup chain with the RSG promise library: core init, waiting for auto-login,
 * fetching announcements, then fetching leaderboard info. Each step wraps a callback API in a
 * Promise that resolves from the callback, or rejects for a failed init. The last two steps store
 * their results in fields that the Done handlers log. Start uses KadoSakuInitSequence5, and the
 * other sequence methods build the same chain in different ways. promise_1 to promise_3 chain
 * string promises that resolve at once.
 */
using UnityEngine;
using System.Collections.Generic;
using Mercury.Event;
using Mercury;
using RSG;
using KadoSaku;
using KadoSaku.Api;
using KadoSaku.Util;

public class ScriptBaru : MonoBehaviour {

    public delegate IPromise PromiseHandler();
    /// <summary>
    /// Set by DownloadAnnouncement's callback and read only after the chain finishes, so it is null
    /// until then.
    /// </summary>
    IMailResult downloadedAnnouncement;
    ILeadeboardInfoResult downloadedLeaderboardInfo;
    
    private string leaderboardId = "YOUR_LEADERBOARD_ID";
    
	// Use this for initialization
	void Start () {
        KadoSakuInitSequence5();

    }

    void Execute_1_Promise() {
        // promise_1 resolves before returning, so the Then handler runs during this call.
        promise_1("Wololo")
            .Then((string result) => { 
                Debug.Log(result);
            });
    }

    void ExecutePromiseSequence() {
        // Each step logs the previous step's resolved string as its input, so "Promise 1 -
        // Resolved" appears just before "Running Promise 2", and so on.
        promise_1("Start")
            .Then<string>((result_1) => promise_2(result_1))
            .Then<string>(result_2 => promise_3(result_2))
            .Then((result_3) => Debug.Log(result_3))
            .Done(() => { Debug.Log("Done"); });
    }

    IPromise<string> promise_1(string value) {
        // Resolved before being returned, so a consumer's handlers fire as soon as they are
        // attached.
        Promise<string> d = new Promise<string>();
        Debug.Log(value);
        Debug.Log("<color=green>Running Promise 1</color>");
        d.Resolve("<color=yellow>Promise 1 - Resolved</color>");
        return d;
    }

    IPromise<string> promise_2(string value) {
        Promise<string> d = new Promise<string>();
        Debug.Log(value);
        Debug.Log("<color=cyan>Running Promise 2</color>");
        d.Resolve("<color=red>Promise 2 - Resolved</color>");
        return d;
    }

    IPromise<string> promise_3(string value) {
        Promise<string> d = new Promise<string>();
        Debug.Log(value);
        Debug.Log("<color=yellow>Running Promise 3</color>");
        d.Resolve("<color=orange>Promise 3 - Resolved</color>");
        return d;
    }

    /// <summary>
    /// Each step starts only after the previous one resolves. A rejection anywhere skips the
    /// remaining steps and goes to Done's rejection handler.
    /// </summary>
    void KadoSakuInitSequence() {
        InitTTCore()
            .Then(() => WaitForAutoLogin())
            .Then(() => DownloadAnnouncement())
            .Then(() => DownloadLeaderboard())
            .Done(() => {
                Debug.Log(downloadedAnnouncement.ToString());
                Debug.Log(downloadedLeaderboardInfo.ToString());
            }, (System.Exception ex) => {
                Debug.LogException(ex);
            });
    }

    /// <summary>
    /// Same chain as KadoSakuInitSequence, held in named variables; Done has no rejection handler
    /// here, so this method does not log an init failure.
    /// </summary>
    void KadoSakuInitSequence2() {
        var loginPromise = InitTTCore()
            .Then(() => WaitForAutoLogin());
        var announcementPromise = loginPromise
            .Then(() => DownloadAnnouncement());
        var leaderboardPromise = announcementPromise
            .Then(() => DownloadLeaderboard());
        leaderboardPromise.Done(() => {
                Debug.Log(downloadedAnnouncement.ToString());
                Debug.Log(downloadedLeaderboardInfo.ToString());
            });
    }

    void KadoSakuInitSequence3() {
        var promise = InitTTCore()
            .Then(() => WaitForAutoLogin());

        // Reassigning the variable holds the longer chain; the earlier promises still run in
        // order.
        promise = promise
            .Then(() => DownloadAnnouncement());

        promise = promise
            .Then(() => DownloadLeaderboard());

        promise.Done(() => {
            Debug.Log(downloadedAnnouncement.ToString());
            Debug.Log(downloadedLeaderboardInfo.ToString());
        });
    }

    void KadoSakuInitSequence4() {
        List<PromiseHandler> promiseList = new List<PromiseHandler>();
        promiseList.Add(InitTTCore);
        promiseList.Add(WaitForAutoLogin);
        promiseList.Add(DownloadAnnouncement);
        promiseList.Add(DownloadLeaderboard);
        IPromise lastPromise = null;
        for (int i = 0; i < promiseList.Count; i++) {
            Debug.Log("Iteration number + " + i);
            // Copy of i for the lambdas, which run after the loop ends, when i would be 4 and
            // promiseList[4] out of range.
            int step = i;
            // Step 0 starts the chain and appends step 1 inside the same Then, which is why i == 1
            // is skipped. With 4 steps: i=0 gives init then login, i=2 adds the announcement, and
            // i=3 adds the leaderboard and Done.
            if (i == 0) {
                lastPromise = promiseList[0]()
                    .Then(() => {
                        Debug.Log("<color=orange>Chain count = " + step + "</color>");
                        return promiseList[1]();
                    });
            }
            else if (i == 1) {
                continue;
            }
            else {
                lastPromise = lastPromise.Then(() => {
                    Debug.Log("<color=orange>Chain count = " + step + "</color>");
                    return promiseList[step]();
                });
            }
            // Done is attached once, to the fully built chain.
            if (i == promiseList.Count - 1) {
                lastPromise.Done(() => {
                    Debug.Log("==========DONE==========");
                });
            }
        }
    }

    void KadoSakuInitSequence5() {
        List<System.Func<IPromise>> actionList = new List<System.Func<IPromise>>();
        actionList.Add(InitTTCore);
        actionList.Add(WaitForAutoLogin);
        actionList.Add(DownloadAnnouncement);
        actionList.Add(DownloadLeaderboard);
        // Sequence calls each factory only after the previous promise resolves, and a rejection
        // stops the rest.
        IPromise promise = RSG.Promise.Sequence(actionList);
        promise.Done(() => {
            Debug.Log("=============DONE=============");
            Debug.Log(downloadedAnnouncement.ToString());
            Debug.Log(downloadedLeaderboardInfo.ToString());
        });
    }



    IPromise InitTTCore() {
        Debug.Log("<color=orange>InitTTCore </color>");
        Promise promise = new Promise();
        // A reported exception rejects, so the chain stops before login.
        Fentaza.Core.TTCore.Init((bool arg1, System.Exception arg2) => {
            Debug.Log("<color=orange>Init TTCore finish</color>");
            if (arg2 != null) {
                promise.Reject(arg2);
            } else {
                promise.Resolve();
            }
        });

        return promise;
    }

    /// <summary>
    /// Resolves on the next raise of onAutoLoginCompleteEvent, whatever the IActionResult reports.
    /// </summary>
    IPromise WaitForAutoLogin() {
        Debug.Log("<color=orange>WaitLogin</color>");
        Promise promise = new Promise();
        KadoSaku.Api.KS.Authentication.onAutoLoginCompleteEvent += delegate(IActionResult result) {
            Debug.Log("<color=orange>WaitLogin complete</color>");
            promise.Resolve();
        };
        return promise;
    }

    IPromise DownloadAnnouncement() {
        Debug.Log("<color=orange>DownloadAnnouncement</color>");
        Promise promise = new Promise();
        // Resolves after storing the result, so the next step and Done see downloadedAnnouncement
        // set.
        KS.Mail.CheckAnnouncements((IMailResult result) => {
            downloadedAnnouncement = result;
            Debug.Log("<color=orange>DownloadAnnouncement complete</color>");
            promise.Resolve();
        });
        return promise;
    }

    IPromise DownloadLeaderboard() {
        Debug.Log("<color=orange>Download Leaderboard</color>");
        Promise promise = new Promise();
        // Resolves after storing downloadedLeaderboardInfo, which Done logs.
        KS.Leaderboard.GetLeaderboardInfo(leaderboardId, (ILeadeboardInfoResult result) => {
            downloadedLeaderboardInfo = result;
            Debug.Log("<color=orange>Download Leaderboard complete</color>");
            promise.Resolve();
        });
        return promise;
    }

    /// <summary>
    /// Calling InitTTCore2 only builds the function; init runs when the returned function is
    /// invoked, as Promise.Sequence does with each entry.
    /// </summary>
    System.Func<IPromise> InitTTCore2() {
        return () => {
            Debug.Log("<color=orange>InitTTCore </color>");
            Promise promise = new Promise();
            Fentaza.Core.TTCore.Init((bool arg1, System.Exception arg2) => {
                Debug.Log("<color=orange>Init TTCore finish</color>");
                if (arg2 != null) {
                    promise.Reject(arg2);
                } else {
                    promise.Resolve();
                }
            });
            return promise;
        };
    }

    /// <summary>
    /// Same deferral as InitTTCore2, wrapping the auto-login wait.
    /// </summary>
    System.Func<IPromise> WaitForAutoLogin2() {
        return () => {
            Debug.Log("<color=orange>WaitLogin</color>");
            Promise promise = new Promise();
            KadoSaku.Api.KS.Authentication.onAutoLoginCompleteEvent += delegate(IActionResult result) {
                Debug.Log("<color=orange>WaitLogin complete</color>");
                promise.Resolve();
            };
            return promise;
        };
    }

    /// <summary>
    /// Same deferral, wrapping the announcement download.
    /// </summary>
    System.Func<IPromise> DownloadAnnouncement2() {
        return () => {
            Debug.Log("<color=orange>DownloadAnnouncement</color>");
            Promise promise = new Promise();
            KS.Mail.CheckAnnouncements((IMailResult result) => {
                downloadedAnnouncement = result;
                Debug.Log("<color=orange>DownloadAnnouncement complete</color>");
                promise.Resolve();
            });
            return promise;
        };
    }

    /// <summary>
    /// Same deferral, wrapping the leaderboard download.
    /// </summary>
    System.Func<IPromise> DownloadLeaderboard2() {
        return () => {
            Debug.Log("<color=orange>Download Leaderboard</color>");
            Promise promise = new Promise();
            KS.Leaderboard.GetLeaderboardInfo(leaderboardId, (ILeadeboardInfoResult result) => {
                downloadedLeaderboardInfo = result;
                Debug.Log("<color=orange>Download Leaderboard complete</color>");
                promise.Resolve();
            });
            return promise;
        };
    }
}
