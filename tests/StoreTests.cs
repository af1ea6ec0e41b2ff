/*
 * Checks the gold-for-stamina trade, the in-app gold packs, the back key on the world map top bar
 * and the order of start-up steps. Each test seeds prefs or server data, then types lines.
 * TTIAP.answersPaid decides whether a purchase pays, and GameTest resets it to false for each
 * test.
 */
using System;
using System.Reflection;
using Fentaza.IAP;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
    [Fact]
    public void BuyingStaminaAsksFirstThenTradesGoldForStamina()
    {
        // Starting with 20 gold, one 15-gold buy leaves 5, which is too little for the third
        // attempt, so that attempt fails without asking.
        System.IO.File.WriteAllText(prefsFile, "{\"gold\": 20}");
        Start();
        Do("AddStamina Activate");
        Do("AddStamina BuyLives");
        Assert.Equal(new[] { "Buy stamina", "Buy 10 stamina for 15 gold?" }, Rows("Confirmation"));
        Do("Confirmation No");
        Assert.Equal(new[] { 20, 0 }, new[] { SaveGame.gold, Pref("stamina") });
        Assert.False(IsOpen("Confirmation"));

        Do("AddStamina BuyLives");
        Do("Confirmation Yes");
        Assert.Equal(new[] { 5, 10 }, new[] { Pref("gold"), Pref("stamina") });
        Assert.Equal("Success: 10 stamina bought!", PopUp);
        Assert.False(IsOpen("AddStamina"));
        Assert.Contains("Analytics transaction: gold 15 refillStamina", log.ToString());

        Do("AddStamina BuyLives");
        Assert.Equal("Failed: Not enough gold.", PopUp);
        Assert.False(IsOpen("Confirmation"));
    }

    [Fact]
    public void TheShopSellsGoldPacksOnlyWhenPaid()
    {
        Start();
        Do("Shop Activate");
        Assert.Equal(new[] { "100 GOLD 0.99", "550 GOLD 4.99", "1200 GOLD 9.99" }, Rows("Shop"));
        // Unpaid, the second pack gives no gold; once answersPaid is true, the same pack adds 550.
        Do("IAPItem(Clone)#2 PurchaseButton");
        Assert.Equal("Failed: The purchase was not completed.", PopUp);
        Assert.Equal(0, SaveGame.gold);

        TTIAP.answersPaid = true;
        Do("IAPItem(Clone)#2 PurchaseButton");
        Assert.Equal(550, Pref("gold"));

        // SetLocalizedPrice replaces the price text shown in the first row.
        Do("IAPItem(Clone)#1 SetLocalizedPrice Rp15.000");
        Assert.Equal("100 GOLD Rp15.000", Rows("Shop")[0]);
    }

    [Fact]
    public void TheWorldMapTopBarHoldsTheBackKeyWhileOpen()
    {
        Start();
        Do("call UIEvent.EnterWorldMap");
        Assert.True(IsOpen("WorldMapTop"));
        // Escape closes the top bar, and entering the map again reopens it.
        Do("key Escape");
        Assert.False(IsOpen("WorldMapTop"));
        Do("call UIEvent.EnterWorldMap");
        Assert.True(IsOpen("WorldMapTop"));
    }

    [Fact]
    public void StartUpRunsEachStepAfterTheLastAnswered()
    {
        Start(s => s["session"] = false);
        string[] steps = { "InitTTCore", "Init TTCore finish", "WaitLogin complete", "DownloadAnnouncement complete",
            "Download Leaderboard complete", "DONE", "announcements: Double gold weekend!", "leaderboard: Ana 1200, Budi 900" };
        int at = 0;
        Action<string[]> inOrder = list =>
        {
            foreach (string step in list)
            {
                // Each search starts where the last step was found, so the steps must appear in
                // this order.
                at = log.ToString().IndexOf(step, at);
                Assert.True(at >= 0, step);
            }
        };
        inOrder(steps);
        Assert.False(KSAdapter.IsLogin);

        // The list-driven variant runs every step before it reports done.
        typeof(ScriptBaru).GetMethod("KadoSakuInitSequence4", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(Find("ScriptBaru").GetComponent<ScriptBaru>(), null);
        // inOrder keeps its position, so these lines must appear after the first start-up's
        // output.
        GameLoop.Run(1f);
        inOrder(new[] { "Chain count = 3", "Download Leaderboard complete", "==========DONE==========" });
    }
}
