/*
 * Drives the gifting windows through typed lines against the sample server.json, then checks rows,
 * pop-ups, saved prefs and the server's gift list. ServerGifts reads the server's gifts back, so a
 * test can confirm what a claim, archive or send changed there. Some tests first seed the prefs
 * file or edit the server JSON, for example turning off the session, to reach empty or logged-out
 * cases.
 */
using System.Collections.Generic;
using System.Linq;
using KadoSaku.Api;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class GiftingTests : GameTest
{
    [Fact]
    public void ClaimLivesArchivesOrAcceptsEachGiftAndAddsStamina()
    {
        Start();
        // Program.Run is used instead of Do so that the Loading window can be seen before any game
        // time passes.
        Program.Run("ClaimLives Activate".Split(' '));
        Assert.True(IsOpen("Loading"));
        GameLoop.Run(1f);
        Assert.False(IsOpen("Loading"));
        Assert.Equal(new[] { "Budi", "Citra" }, Rows("ClaimLives"));

        // Claiming one life adds 1 stamina, removes that row and logs "getLives 1".
        Do("LifeGift(Clone) Claim");
        Assert.Equal(1, Pref("stamina"));
        Assert.Equal("Success: Life claimed!", PopUp);
        Assert.Equal(new[] { "Citra" }, Rows("ClaimLives"));
        Assert.Contains("getLives 1", log.ToString());

        // ClaimAll takes the remaining gift, bringing stamina to 2, and leaves no life gift on the
        // server.
        Do("ClaimLives ClaimAll");
        Assert.Equal(2, Pref("stamina"));
        Assert.Equal("Please wait: All lives claimed.", PopUp);
        Assert.Empty(Rows("ClaimLives"));
        Assert.DoesNotContain(ServerGifts(), g => g.Item.Id == GiftingManager.LifeGiftId);
    }

    [Fact]
    public void ClaimingALifeTheServerNoLongerHoldsFails()
    {
        Start();
        Do("ClaimLives Activate");
        // The gift is archived on the server after the list is shown, so the claim fails, stamina
        // stays 0 and both rows remain.
        KS.Gifting.ArchiveGift("g1", r => { });
        Do("LifeGift(Clone) Claim");
        Assert.Equal(0, Pref("stamina"));
        Assert.Equal("Failed: The life could not be claimed.", PopUp);
        Assert.Equal(2, Rows("ClaimLives").Length);
    }

    [Fact]
    public void ClaimHelpAddsHelpToTheNextWorldAndLogsTheGiverAcrossRestarts()
    {
        Start();
        Do("ClaimRequest Activate");
        Assert.Equal(new[] { "Budi" }, Rows("ClaimRequest"));
        Do("HelpGift(Clone) Claim");
        // The help goes to world2, stored under the "world_help_world2" pref.
        Assert.Equal(1, Pref("world_help_world2"));
        Assert.Equal("Success: Help claimed!", PopUp);
        Assert.Empty(Rows("ClaimRequest"));
        // Saving writes the prefs to prefsFile, which the next Start loads, so the logged giver of
        // world2 survives the restart while world3 has none.
        PlayerPrefs.Save();

        Start();
        IGiftModel logged = HelpGiftLogger.Instance.GetWorldHelpGifter("world2").Single();
        Assert.Equal("Budi", logged.Giver.Name);
        Assert.Null(HelpGiftLogger.Instance.GetWorldHelpGifter("world3"));
    }

    [Fact]
    public void ClaimHelpListsNothingWhenNoWorldCanBeUnlocked()
    {
        // With world2 and world3 already unlocked, the Loading window never opens and the list
        // stays empty.
        System.IO.File.WriteAllText(prefsFile, "{\"world_unlocked_world2\": 1, \"world_unlocked_world3\": 1}");
        Start();
        Program.Run("ClaimRequest Activate".Split(' '));
        Assert.False(IsOpen("Loading"));
        GameLoop.Run(1f);
        Assert.Empty(Rows("ClaimRequest"));
    }

    [Fact]
    public void AnswerRequestAcceptsFriendsRequestsOnly()
    {
        Start();
        Do("AnswerRequest Activate");
        Assert.Equal(new[] { "Citra" }, Rows("AnswerRequest"));
        // ClaimAll answers the one listed request, removing g4 from the server; g5 was never
        // listed and stays.
        Do("AnswerRequest ClaimAll");
        Assert.Empty(Rows("AnswerRequest"));
        Assert.Equal("Please wait: All help sent.", PopUp);
        Assert.DoesNotContain(ServerGifts(), g => g.Id == "g4");
        Assert.Contains(ServerGifts(), g => g.Id == "g5");
    }

    [Fact]
    public void RequestHelpAsksTheMarkedFriendsNotAlreadyInvolved()
    {
        Start();
        Do("RequestHelp Activate");
        // Budi gave help for world2 and Citra has a pending request for it.
        Assert.Equal(new[] { "Dewi [x]", "Eko [x]" }, Rows("RequestHelp"));
        // MarkAll false clears every mark, so only the row marked next is asked, and that request
        // is sent to f4.
        Do("RequestHelp MarkAll false");
        Do("FriendItem(Clone)#2 Mark");
        Do("RequestHelp SendAll");
        Assert.Equal("Success: Help request sent!", PopUp);
        Assert.False(IsOpen("RequestHelp"));
        IGiftModel sent = ServerGifts().Last();
        // The newest server gift is a pending help_world2 gift whose giver id is f4.
        Assert.Equal(new object[] { "f4", "help_world2", GiftStatus.Pending }, new object[] { sent.Giver.Id, sent.Item.Id, sent.Status });
        Assert.True(GiftingManager.IsAlreadySentToday("f4", "help_world2"));
        Assert.False(GiftingManager.IsAlreadySentToday("f3", "help_world2"));

        // On reopening, f4 is gone from the list because it was already asked today.
        Do("RequestHelp Activate");
        Assert.Equal(new[] { "Dewi [x]" }, Rows("RequestHelp"));
    }

    [Fact]
    public void RequestHelpSendsNothingWhenNoneIsMarkedOrNoOneIsLoggedIn()
    {
        Start();
        Do("RequestHelp Activate");
        Do("RequestHelp MarkAll false");
        int gifts = ServerGifts().Length;
        // With no row marked, SendAll adds no gift and leaves the window open.
        Do("RequestHelp SendAll");
        Assert.Equal(gifts, ServerGifts().Length);
        Assert.True(IsOpen("RequestHelp"));

        // With the session off there is no login, so the list is empty and Loading is not left
        // open.
        Start(s => s["session"] = false);
        Do("RequestHelp Activate");
        Assert.Empty(Rows("RequestHelp"));
        Assert.False(IsOpen("Loading"));
    }

    [Fact]
    public void RequestLivesAsksTheFriendsNotAskedToday()
    {
        Start();
        Do("AddStamina RequestLives");
        Assert.Equal(new[] { "Budi [x]", "Citra [x]", "Dewi [x]", "Eko [x]" }, Rows("RequestLives"));
        // Unmarking the first row means f2, f3 and f4 are asked; on reopening, only the friend
        // left out is listed.
        Do("FriendItem(Clone)#1 UnMark");
        Do("RequestLives SendAll");
        Assert.Equal("Success: Life request sent!", PopUp);
        Assert.Equal(new[] { "f2", "f3", "f4" }, ServerGifts().Where(g => g.Item.Id == GiftingManager.LifeRequestId).Select(g => g.Giver.Id));

        Do("AddStamina RequestLives");
        Assert.Equal(new[] { "Budi [x]" }, Rows("RequestLives"));
    }

    [Fact]
    public void RefreshHandsBackTheFreshList()
    {
        Start();
        List<IGiftModel> list = null;
        // The fetched list reaches the callback after game time passes: 5 gifts in the sample
        // data, and 6 once a friend sends another.
        GiftingManager.RefreshGiftNotification(l => list = l);
        GameLoop.Run(0.5f);
        Assert.Equal(5, list.Count);
        KSServer.FriendSendsGift("f3", GiftingManager.LifeGiftId, GiftType.Monologue);
        GiftingManager.RefreshGiftNotification(l => list = l);
        GameLoop.Run(0.5f);
        Assert.Equal(6, list.Count);
    }

    [Fact]
    public void DeleteOldRequestArchivesPendingHelpRequestsThenCallsBack()
    {
        Start();
        int calls = 0;
        // Pending help requests are archived before the single callback runs.
        GiftingManager.DeleteOldRequest(() => calls++);
        GameLoop.Run(1f);
        Assert.Equal(1, calls);
        Assert.DoesNotContain(ServerGifts(), g => g.Status == GiftStatus.Pending);

        // With nothing left to archive it still calls back, and the queue goes on.
        GiftingManager.DeleteOldRequest(() => calls++);
        List<IGiftModel> list = null;
        GiftingManager.RefreshGiftNotification(l => list = l);
        GameLoop.Run(1f);
        Assert.Equal(2, calls);
        // After both deletes and the refresh, the list holds 3 gifts.
        Assert.Equal(3, list.Count);
    }

    [Fact]
    public void ALoginFetchesTheGiftList()
    {
        Start(s => s["session"] = false);
        Assert.False(KSAdapter.IsLogin);
        // Logging in through the login page also fetches the gift list, as the log shows.
        KSAdapter.ShowLoginPage(ok => { });
        GameLoop.Run(0.5f);
        Assert.True(KSAdapter.IsLogin);
        Assert.Contains("Fetching gift notification complete", log.ToString());
    }

    [Fact]
    public void InviteOpensTheViewOrLogsInFirst()
    {
        Start(s => s["session"] = false);
        // With no session, the first ShowInviteView only logs in; the second opens the invite
        // view.
        Do("Invite ShowInviteView");
        Assert.True(KSAdapter.IsLogin);
        Assert.DoesNotContain("inviteFriends", log.ToString());
        Do("Invite ShowInviteView");
        Assert.Contains("Invite friends view", log.ToString());
        Assert.Contains("inviteFriends 1", log.ToString());
    }
}
