// Issue 7: the friend screen from the menu bar's Friend button: the menu and its badges, requests
// and invites, gifts, Facebook invites, and the friend model.
using System;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test signs in through the host, opens the friend screen and drives it with click, type and
/// wait commands, then checks labels, active rows, the game server's request log and the friend
/// model; replies come from the copied sample folder, with register and init_load replaced below.
/// </summary>
public class FriendTests : GameTest
{
    public FriendTests()
    {
        // The replies are files in this instance's own folder, so the overrides written here touch
        // only this test.
        Host.Start();
        Reply("main/register", "{\"user_id\":\"1001\",\"register_time\":\"1765000000\",\"must_change_name\":false}");
        // No unit figures on the home screen: loading them a second time (coming back home) fails
        // in SpriteHelper, which is the home screen's part.
        init = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "replies", "user", "init_load.json"))
            .Replace("[\"null\",1,2,3,", "[\"null\",\"null\",\"null\",\"null\",");
        // Every test in this class signs in with this edited sample unless it writes init_load
        // again, as the gift test does.
        Reply("user/init_load", init);
    }

    /// <summary>
    /// The edited sample is kept so a test can build a variant of it by text replacement, such as
    /// putting an extra friend at the head of a_friend.
    /// </summary>
    readonly string init;

    /// <summary>
    /// Read on each access, so an assertion sees whichever FriendPanel instance is current after
    /// the sign-in.
    /// </summary>
    FriendPanel Panel { get { return FriendPanel.instance; } }
    /// <summary>
    /// The signed-in user's friend model, reached through the GameManager singleton; tests both
    /// read it and change it, as with SlotMax.
    /// </summary>
    Friend F { get { return GameManager.instance.UserObj.OFriend; } }
    /// <summary>
    /// The navigation header's text is how the tests tell which friend page is showing, from Menu
    /// to the sub-page titles.
    /// </summary>
    string Nav { get { return Text("Navigation/Container/Label"); } }
    /// <summary>
    /// Counts only active children of the grid, so a row that is hidden rather than destroyed does
    /// not count; after accepting one of two requests it gives 1.
    /// </summary>
    int Rows(string grid) { return Find(grid).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf); }

    /// <summary>
    /// Signs in as a guest and opens the friend menu; a non-null button then opens that sub-page.
    /// The waits let each page transition finish before the next click.
    /// </summary>
    void Open(string button)
    {
        Run("click GuestLoginButton", "wait 0.5", "click Friend", "wait 1");
        if (button != null) Run("click " + button, "wait 1");
    }

    /// <summary>
    /// The Facebook settings must be set before the Facebook login, so the graph request carries
    /// access_token=tok7 and the invite check later compares the current account with fb7.
    /// </summary>
    void OpenInvites()
    {
        Facebook.Unity.FB.SettingUserId = "fb7";
        Facebook.Unity.FB.SettingToken = "tok7";
        Run("click FacebookLoginButton", "wait 0.5", "click Friend", "wait 1", "click InviteFriendButton", "wait 1");
    }

    [Fact]
    public void MenuShowsCountsAndSubPagesSlideBackWithTheLabel()
    {
        // With the sample replies the menu shows one friend request and one gift, and the combined
        // notification shows their sum, 2; receiving the gift later drops it to 1.
        Open(null);
        Assert.Equal("Menu", Nav);
        Assert.Equal("1", Text("FriendRequestNoticeLabel"));
        Assert.Equal("1", Text("RecieveGiftNoticeLabel"));
        Assert.Equal("2", Text("FriendNotificationLabel"));
        Run("click RecieveGiftButton", "wait 1");
        Assert.Equal("Receive Gifts", Nav);
        Assert.False(Visible("MenuContainer"));
        // Back from the wishlist returns one level, to Receive Gifts, not to the menu, and the
        // label follows each step.
        Run("click WishlistButton", "wait 1", "click BackButton", "wait 1");
        Assert.Equal("Receive Gifts", Nav);
        Assert.True(Visible("RecieveGiftContainer"));
        Assert.False(Visible("WishlistSetContainer"));
        Run("click BackButton", "wait 1");
        Assert.Equal("Menu", Nav);
        Assert.True(Visible("MenuContainer"));
        Run("click FriendListButton", "wait 1");
        // Friend rows are named by friend id, so 2002 addresses the sample friend's row.
        Assert.Equal("Lime", Text("FriendListContainer/Grid/2002/InfoLabel"));
        // Left from a sub-page, the page opens on its menu again.
        Run("click Home", "wait 1", "click Friend", "wait 1");
        Assert.Equal("Menu", Nav);
        Assert.True(Visible("MenuContainer"));
        Assert.False(Visible("FriendListContainer"));
    }

    [Fact]
    public void AcceptedRequestLeavesTheListFromTheReplyAndInvitesOnlyCancel()
    {
        // The sample holds one request and one sent invite; both are rows of the same grid.
        Open("FriendRequestButton");
        Assert.Equal("Friend Requests", Nav);
        Assert.Equal(2, Rows("FriendRequestContainer/Grid"));
        Assert.Equal("Lv.9 Mint", Text("FriendRequestRow(Clone)/InfoLabel"));
        Assert.Equal("Lv. 9", Text("FriendRequestRow(Clone)/LevelLabel"));
        Assert.Equal("US", Find("FriendRequestRow(Clone)/FlagIcon").GetComponent<UISprite>().spriteName);
        // The second row is the sent invite, which offers only a remove button.
        Transform invite = Find("FriendRequestContainer/Grid").transform.GetChild(1);
        Assert.False(invite.Find("AcceptButton").gameObject.activeSelf);
        // Accepting posts to friend/accept with the requester's id in the path; the row leaves and
        // the model gains the friend from the reply, checked by nickname below.
        Run("click FriendRequestRow(Clone)/AcceptButton", "wait 0.5");
        Assert.Contains("POST friend/accept/3003 json={}", Server.GameServer.Log);
        // The loader must be hidden again once the reply is handled.
        Assert.False(LoadingPanel.instance.isShowing);
        Assert.Equal(1, Rows("FriendRequestContainer/Grid"));
        Assert.Equal("Lv.12 Sage", Text("FriendRequestRow(Clone)/InfoLabel"));
        Assert.Equal("Mint", F.GetFriend(3003).NickName);
        // Remove on an invite row posts cancel_invite with the invited id, not friend/remove as a
        // request row does.
        Run("click FriendRequestRow(Clone)/RemoveButton", "wait 0.5");
        Assert.Contains("POST friend/cancel_invite/4004 json={}", Server.GameServer.Log);
        Assert.Equal(0, Rows("FriendRequestContainer/Grid"));
        // With no requests left the menu's request badge is hidden.
        Run("click BackButton", "wait 1");
        Assert.False(Visible("FriendRequestNotice"));
    }

    [Fact]
    public void RequestIsRemovedAsAListAndRefusedLocallyWhenSlotsAreFull()
    {
        Open("FriendRequestButton");
        // Set after the menu has loaded, so a capacity of 1 is already filled by the sample
        // friend; accept is then refused on the client with a message and no post.
        F.SlotMax = 1;
        Run("click FriendRequestRow(Clone)/AcceptButton");
        Assert.Equal(Localization.Get("error_your_friend_capacity_is_full_please_remove_some_friend_to_be_able_to_accept_this_friend"), Text("MessageBoxPanel/Title"));
        Assert.DoesNotContain(Server.GameServer.Log, l => l.StartsWith("POST friend/accept"));
        // Removing a request, unlike cancelling an invite, posts friend/remove with a JSON array
        // of id strings in the body; one row, the invite, remains.
        Run("click OKButton", "click FriendRequestRow(Clone)/RemoveButton", "wait 0.5");
        Assert.Contains("POST friend/remove json=[\"3003\"]", Server.GameServer.Log);
        Assert.Equal(1, Rows("FriendRequestContainer/Grid"));
    }

    [Fact]
    public void ReceivedGiftsQueueAndAreSentWhenThePageIsLeft()
    {
        Open("RecieveGiftButton");
        // Received gift rows are named by gift id; fg1 comes from the sample with a count of 500.
        Assert.Equal("Lime", Text("fg1/NameLabel"));
        Assert.Equal("x500", Text("fg1/CountLabel"));
        Assert.Equal("Lv. 15", Text("fg1/LevelLabel"));
        RecieveGiftContainer gifts = Panel.recieveGiftContainer;
        // The sample wishlist holds items 1 and 2: slot 0 draws item 1 with a UISprite, slot 1
        // draws item 2 with a UI2DSprite, and the empty third slot enables neither.
        Assert.True(gifts.WishlistSprites[0].enabled);
        Assert.False(gifts.Wishlist2DSprites[0].enabled);
        Assert.True(gifts.Wishlist2DSprites[1].enabled);
        Assert.False(gifts.WishlistSprites[2].enabled || gifts.Wishlist2DSprites[2].enabled);
        // Receive all empties the grid but posts nothing yet: the gift id is queued in
        // GiftRecieve, the combined badge drops from 2 to 1 and the gift notice hides.
        Run("click RecieveAllButton");
        Assert.Equal(0, Rows("RecieveGiftContainer/ScrollView/Grid"));
        Assert.Equal("[\"fg1\"]", Panel.GiftRecieve.ToString());
        Assert.Equal("1", Text("FriendNotificationLabel"));
        Assert.False(Panel.menuScrollView.RecieveGiftNotice.activeSelf);
        // Sends item 1 to friend 2002, which is queued as well, then leaves the friend screen.
        Run("click BackButton", "wait 1", "click SendGiftSelectItemButton", "wait 1", "click Grid/1", "wait 1",
            "click Grid/2002", "click SendButton", "wait 1", "click BackButton", "wait 1");
        // Both queues are posted only on leaving, the send first and then the accept, each with
        // its own body shape: an object of friend id to item id, and an array of gift ids.
        string[] sent = Server.GameServer.Log.Where(l => l.StartsWith("POST friend/gift")).ToArray();
        Assert.Equal(new[] { "POST friend/gift_send json={\"2002\":\"1\"}", "POST friend/gift_accept json=[\"fg1\"]" }, sent);
        // After the last back the panel is closed and both queues are cleared.
        Assert.False(Panel.Container.activeSelf);
        Assert.Equal(0, Panel.GiftRecieve.Count + Panel.GiftSent.Count);
    }

    [Fact]
    public void GiftGoesOnlyToCheckedFriendsWhoCanBeSentOne()
    {
        // 3003's reply holds no can_do_action: no gift may be sent to them.
        Reply("user/init_load", init.Replace("\"a_friend\":[", "\"a_friend\":[" + FriendJson("3003") + ","));
        Open("SendGiftSelectItemButton");
        Assert.Equal("Select Item", Nav);
        // Three items are offered; rows are named by item id, and item 2 shows a count of 2.
        Assert.Equal(3, Rows("SendGiftSelectItemContainer/Grid"));
        Assert.Equal("x2", Text("Grid/2/CountLabel"));
        // Choosing an item moves to friend selection and stores its id as the current gift.
        Run("click Grid/3", "wait 1");
        Assert.Equal("Select Friends", Nav);
        Assert.Equal(3, Panel.CurrentSelectedGiftID);
        // Only 2002 is listed; the entry without can_do_action is left out.
        Assert.Equal(new[] { "2002" }, Find("SendGiftSelectFriendContainer/Grid").transform.Cast<Transform>().Select(t => t.name));
        // Clicking a friend toggles its check: the first click sets it, the second clears it, so
        // the send that follows has no one checked.
        Run("click Grid/2002");
        Assert.True(Visible("Grid/2002/Check"));
        Run("click Grid/2002", "click SendButton", "wait 1");
        // With no friend checked the send returns to the menu and queues nothing.
        Assert.Equal("Menu", Nav);
        Assert.Equal(0, Panel.GiftSent.Count);
        // Reopening the item page keeps item 3, the last choice, checked and no other.
        Run("click SendGiftSelectItemButton", "wait 1");
        Assert.True(Visible("Grid/3/Check"));
        Assert.False(Visible("Grid/2/Check"));
    }

    [Fact]
    public void WishlistChoicePostsTheListAndTheSlotsRedrawFromTheReply()
    {
        Open("RecieveGiftButton");
        Run("click WishlistButton", "wait 1");
        Assert.Equal("Set Wishlist", Nav);
        // The sample wishlist is items 1 and 2, shown as checks.
        Assert.True(Visible("Grid/1/Check") && Visible("Grid/2/Check"));
        Assert.False(Visible("Grid/3/Check"));
        // Checking an item posts the whole new list, here [1,2,3], rather than the one change.
        Run("click Grid/3", "wait 0.5");
        Assert.Contains("POST friend/set_wish_list json=[1,2,3]", Server.GameServer.Log);
        Assert.True(Visible("Grid/3/Check"));
        // From here the server answers with a list of only item 2.
        Reply("friend/set_wish_list", "{\"user\":{\"wish_list\":[2]}}");
        // The posted list is built from the local checks, 1 removed from [1,2,3], but the checks
        // redraw from the reply, so both 1 and 3 end unchecked.
        Run("click Grid/1", "wait 0.5");
        Assert.Contains("POST friend/set_wish_list json=[2,3]", Server.GameServer.Log);
        Assert.False(Visible("Grid/1/Check") || Visible("Grid/3/Check"));
        // Back on Receive Gifts the slots follow the reply too: slot 0 now draws item 2 with its
        // 2D sprite and slot 1 is empty.
        Run("click BackButton", "wait 1");
        RecieveGiftContainer gifts = Panel.recieveGiftContainer;
        Assert.True(gifts.Wishlist2DSprites[0].enabled);
        Assert.False(gifts.WishlistSprites[0].enabled || gifts.Wishlist2DSprites[1].enabled);
    }

    [Fact]
    public void AddFriendSearchesShowsThePlayerAndInvitesThem()
    {
        Open("AddFriendButton");
        Assert.Equal("Add Friends", Nav);
        // The typed id goes in the search path with an empty JSON body; the found player's name
        // and flag fill the player card.
        Run("type IDInput 5005", "click SearchButton", "wait 0.5");
        Assert.Contains("POST user/search/5005 json={}", Server.GameServer.Log);
        Assert.Equal("Kale", Text("PlayerContainer/InfoLabel"));
        Assert.Equal("BR", Find("PlayerContainer/FlagIcon").GetComponent<UISprite>().spriteName);
        // Inviting posts friend/invite with the id, hides the card, and the model records the
        // invite so hasInvited answers true.
        Run("click InviteButton", "wait 0.5");
        Assert.Contains("POST friend/invite/5005 json={}", Server.GameServer.Log);
        Assert.False(Visible("PlayerContainer"));
        Assert.True(F.hasInvited(5005));
    }

    [Theory]
    [InlineData("", "0")]
    [InlineData("404", "404")]
    public void AnEmptyOrUnknownIdGetsTheRepliesMessageAndNoPlayer(string typed, string id)
    {
        // The error reply is written for the id the path will carry: empty input is sent as 0, so
        // the two rows read search/0 and search/404.
        Reply("user/search/" + id, "{\"error\":\"No player " + id + "\"}");
        Open("AddFriendButton");
        // A successful search for 5005 comes first, so the test shows that the failing search
        // hides a card that was already shown.
        Run("type IDInput 5005", "click SearchButton", "wait 0.5", "type IDInput " + typed, "click SearchButton", "wait 0.5");
        Assert.Contains("POST user/search/" + id + " json={}", Server.GameServer.Log);
        Assert.Equal("No player " + id, Text("MessageBoxPanel/Text"));
        Assert.False(Visible("PlayerContainer"));
    }

    [Fact]
    public void FacebookFriendsPageSelectInviteAndToggleTheEvent()
    {
        OpenInvites();
        // Opening the page requests the invitable friends from the graph with a limit of 5000 and
        // the token set in OpenInvites, then asks the game server for the invited data.
        Assert.Contains("GET graph.facebook.com/me/invitable_friends limit=5000 access_token=tok7", Server.GameServer.Log);
        Assert.Contains("POST user/invite_facebook_friend_data json={}", Server.GameServer.Log);
        Assert.Equal("Invite Friends", Nav);
        // The list pages by 20: the sample gives 20 rows on page one with the left button
        // disabled, and 3 on page two.
        Assert.Equal(20, Rows("InviteFriendContainer/ScrollView/Grid"));
        Assert.False(Find("LeftButton").GetComponent<UIButton>().isEnabled);
        Assert.Equal("1 Invitations", Panel.inviteFriendContainer.InviteCountLabel.text);
        Run("click RightButton");
        Assert.Equal(3, Rows("InviteFriendContainer/ScrollView/Grid"));
        Assert.DoesNotContain("Xia Lin", Find("Grid").GetComponentsInChildren<UILabel>().Select(l => l.text));
        // Search ignores case, the upper-case query matching a mixed-case name, and a single match
        // leaves the right button disabled.
        Run("type SearchInput ANN", "click SearchButton");
        Assert.Equal("Ann Lee", Text("FriendInviteMini(Clone)/NameLabel"));
        Assert.False(Find("RightButton").GetComponent<UIButton>().isEnabled);
        // Selecting a friend checks the row and counts it against a limit of 50.
        Run("click FriendInviteMini(Clone)");
        Assert.Equal("1 / 50", Text("SelectedFriendLabel"));
        Assert.True(Visible("FriendInviteMini(Clone)/Check"));
        // Inviting posts the selection, clears it back to 0 / 50, drops the invited friend from
        // the list and raises the invitation count from 1 to 2.
        Run("click InviteButton", "wait 0.5");
        Assert.Contains("POST user/invite_facebook_friend a_id=[\"Ann Lee\"]", Server.GameServer.Log);
        Assert.Equal("0 / 50", Text("SelectedFriendLabel"));
        Assert.Equal("Ben Park", Text("FriendInviteMini(Clone)/NameLabel"));
        Assert.Equal("2 Invitations", Panel.inviteFriendContainer.InviteCountLabel.text);
        // The event button toggles the event panel and moves the scroll view's bottom anchor
        // between 200 and 0 to make room for it.
        Run("click InviteEventButton");
        Assert.True(Visible("InviteEventContainer"));
        Assert.Equal(200, Panel.inviteFriendContainer.ScrollView.panel.bottomAnchor.absolute);
        Assert.StartsWith("Time left: ", Text("TimeLeftLabel"));
        Run("click InviteEventButton");
        Assert.Equal(0, Panel.inviteFriendContainer.ScrollView.panel.bottomAnchor.absolute);
    }

    [Fact]
    public void InviteChecksFillAt10And30And50()
    {
        // Thirty invited entries: the checks at 10 and 30 are on, the one at 50 is off, and the
        // bar shows 30 / 50 = 0.6.
        Reply("user/invite_facebook_friend_data", "{\"invited\":[" + string.Join(",", Enumerable.Repeat("\"x\"", 30)) + "]}");
        OpenInvites();
        InviteFriendContainer invite = Panel.inviteFriendContainer;
        Assert.True(invite.InviteEventCheck1.activeSelf && invite.InviteEventCheck2.activeSelf);
        Assert.False(invite.InviteEventCheck3.activeSelf);
        Assert.Equal(0.6f, invite.InviteEventProgressBar.value, 3);
        Assert.Equal("30 Invitations", invite.InviteCountLabel.text);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WithoutFacebookFriendsTheWarningShowsAndTheLoaderGoes(bool graphError)
    {
        // Both rows end with no invitable friends: a guest has no Facebook session, and the graph
        // reply can carry an error instead of data.
        if (graphError)
        {
            // The graph answer is read from this reply path.
            Reply("facebook/invitable_friends", "{\"error\":{\"message\":\"expired\"}}");
            OpenInvites();
        }
        else
            Open("InviteFriendButton");
        Assert.Equal(Localization.Get("you_did_not_sync_account"), Text("WarningLabel"));
        Assert.False(LoadingPanel.instance.isShowing);
        // The invited data is never requested when the friend list did not load.
        Assert.DoesNotContain(Server.GameServer.Log, l => l.Contains("invite_facebook_friend_data"));
    }

    [Fact]
    public void InviteRefusesAnEmptySelectionAndAnotherFacebookAccount()
    {
        OpenInvites();
        // Inviting with nothing selected is refused with a message box.
        Run("click InviteButton");
        Assert.Equal("You didn't select any friend yet.", Text("MessageBoxPanel/Title"));
        Run("click OKButton", "click FriendInviteMini(Clone)");
        // Changing the user id after the login makes the current account differ from the one that
        // loaded the list, so the invite is refused too.
        Facebook.Unity.FB.SettingUserId = "someone-else";
        Run("click InviteButton");
        Assert.Equal(Localization.Get("error_wrong_facebook"), Text("MessageBoxPanel/Title"));
        // The trailing space keeps invite_facebook_friend_data, which is posted on opening, from
        // matching.
        Assert.DoesNotContain(Server.GameServer.Log, l => l.StartsWith("POST user/invite_facebook_friend "));
    }

    [Fact]
    public void FriendModelKeepsFriendsGiftsAndInvitesAndThrowsForAStranger()
    {
        Open(null);
        // The input holds a duplicate friend, an entry with only an id, a gift from a non-friend,
        // and invites as an object keyed by name.
        Friend f = new Friend(JSONNode.Parse("{\"i_slot_max\":5,\"a_friend\":[" + FriendJson("2002") + "," + FriendJson("2002") + ",{\"id\":\"8\"}],"
            + "\"a_gift\":[{\"id\":\"g1\",\"sender_id\":2002,\"freegift_id\":2},{\"id\":\"g2\",\"sender_id\":9}],"
            + "\"a_invite\":{\"x\":{\"id\":\"12\",\"invited_time\":\"2026-01-02 03:04:05\",\"avatar\":{}}}}"));
        Assert.Equal(5, f.SlotMax);
        // The duplicate collapses to one key and the id-only entry is dropped.
        Assert.Equal(new[] { "2002" }, f.Friends.Keys);
        // Single throws unless one gift remains, so the gift from sender 9, who is not a friend,
        // is dropped; g1 takes its sender's name from the friend list and its data from free gift
        // 2.
        Assert.Equal("g1", f.Gifts.Single().ID);
        Assert.Equal("Lime", f.Gifts[0].SenderName);
        Assert.Equal("item", f.Gifts[0].GiftData.Data["type"].AsString);
        // Invites are looked up by the invited player's id, not by the key they were stored under.
        Assert.True(f.hasInvited(12));
        Assert.False(f.hasInvited(2002));
        // GetFriend throws a UnityException for an id that is not a friend rather than returning
        // null.
        Assert.Throws<UnityException>(() => f.GetFriend(9));
        // Lists absent from the input come back empty.
        Assert.Empty(f.Requests);
        Assert.Empty(f.Randoms);
        UISprite border = new GameObject("b").AddComponent<UISprite>();
        UILabel level = new GameObject("l").AddComponent<UILabel>();
        // SetLevel and Render write the level in two formats, Lv.15 and Lv. 15; Render also sets
        // the border sprite.
        f.Friends["2002"].Avatar.SetLevel(level);
        Assert.Equal("Lv.15", level.text);
        f.Friends["2002"].Avatar.Render(border, level);
        Assert.Equal("Lv. 15", level.text);
        Assert.Equal("border_wind", border.spriteName);
        // A weapon given as the string null yields a null WeaponID.
        Assert.Null(f.Friends["2002"].Avatar.WeaponID);
        // The friends may come as an object of keyed entries, as the other lists may.
        Assert.Equal(new[] { "2002" }, new Friend(JSONNode.Parse("{\"a_friend\":{\"2002\":" + FriendJson("2002") + "}}")).Friends.Keys);
    }

    string FriendJson(string id)
    {
        // A minimal friend entry with a fixed nickname, level 15 and no can_do_action field; only
        // the id varies.
        return "{\"id\":\"" + id + "\",\"nick\":\"Lime\",\"time_lastaccess\":\"2026-12-13 10:00:00\",\"avatar\":{\"gender\":\"male\",\"race_id\":2,\"job_id\":2,\"level\":15,\"weapon\":\"null\"}}";
    }
}
