using System.Collections.Generic;
using System.Linq;
using ENUM_GROUP;
using UnityEngine;
using Xunit;
using static SocialScenes;

/// <summary>
/// Present box, SNS hub, a friend's room, ranking: the game's player (one Net_ST
/// connection) against a second account made in the server stand-in's state.
/// </summary>
public class SocialJobsTests
{
    static GameServer.ServerState State { get { return World.Server.State; } }

    /// <summary>
    /// Creates a second account with a fresh id and the password "pw", then stores the given nick
    /// as its "nick" value so the client can find it by that name.
    /// </summary>
    static GameServer.Account Other(string nick)
    {
        GameServer.Account other = State.CreateAccount(World.NewId("other"), "pw");
        State.SetValue(other, "nick", nick);
        return other;
    }

    /// <summary>
    /// The game's base UI cast to GamePlay_Base, whose coroutines open the present box, the SNS hub
    /// and the ranking.
    /// </summary>
    static GamePlay_Base Base { get { return (GamePlay_Base)GameManager.Instance.baseUI; } }

    // ---- present box ----

    static Present_Control OpenPresentBox()
    {
        // Registers a factory for the prefab path, so that loading that resource builds the
        // present panel from SocialScenes instead of an asset.
        Resources.Register("Prefabs/Panel/Present Panel", () => PresentPanel());
        Base.StartCoroutine(Base.PresentBoxOpen(string.Empty));
        // The box counts as open only once its instance exists and its header items list has been
        // filled from the mail list.
        Assert.True(World.Run(() => Present_Control.instance != null && Present_Control.instance.headerItems != null));
        World.Settle();
        return Present_Control.instance;
    }

    [Fact]
    public void ThePresentBoxListsTheMailAndAPresentReceivedSavesItsReward()
    {
        string meNick = World.NewId("me");
        GameServer.Account me = Lobby(meNick);
        GameServer.Account other = Other(World.NewId("fr"));
        State.SetValue(me, "beauty", "3");
        State.AddMail(me.Uid, other.Uid, other.Nick, "m:hello there", "", "");
        State.AddMail(me.Uid, other.Uid, other.Nick, "b:", "", "1");
        int mark = Mark();

        Present_Control box = OpenPresentBox();

        // Only the first two requests are checked: the beauty value is fetched before the mail
        // list is requested.
        Assert.Equal(new[] { "ge|beauty", "m_l|0|200" }, Since(mark).Take(2));
        // The beauty value 3 set on the server before opening reaches both the client model and
        // the box's label.
        Assert.Equal(3, AManager.instance.basic.BeautyValue);
        Assert.Equal("3", box.UI.beautycntLabel.text);
        // The "m:" mail becomes a memo with the prefix stripped, and the "b:" mail becomes a
        // beauty entry carrying its sender's nick.
        Assert.Equal("hello there", Assert.Single(box.memoList).msg);
        Assert.Equal(other.Nick, Assert.Single(box.beautyList).fromNick);
        // The login's attendance mail: 500 gold.
        Present_Model.Save_HeaderItem gold = Assert.Single(box.headerItems);
        Assert.Equal("Gold", gold.Title);

        // The present tab shows one row per header item, so the single attendance gold mail gives
        // one slot labelled with its count.
        PresentSlotObject slot = Assert.Single(Rows<PresentSlotObject>(BBS_Control.instance.presentView));
        Assert.Equal("x500", slot.countLabel.text);
        mark = Mark();
        slot.transform.FindChild("Recived Button").GetComponent<UIButton>().OnClick();
        Yes();
        Assert.True(World.Run(() => State.GetValue(me, "gold") == "500"));
        // Receiving deletes the mail first and then saves the new gold total, so the mail id
        // recorded on the header item is the one the delete names.
        Assert.Equal(new[] { "m_d|" + gold.mailId, "se|gold|500" }, Since(mark));
        Assert.DoesNotContain(State.MailsOf(me.Uid), m => m.Id.ToString() == gold.mailId);
        Assert.Equal(500, AManager.instance.basic.Coins);
        // Once the present is received, its header item is removed from the box's list.
        Assert.True(World.Run(() => box.headerItems.Count == 0));
    }

    [Fact]
    public void ReceiveAllDeletesThePresentMailsAndSavesTheSums()
    {
        GameServer.Account me = Lobby(World.NewId("me"));
        // Each present mail's last field is read here as "item:count" pairs. Items 13 and 14 end
        // up as gold and gem, and item 4 as a normal item.
        State.AddMail(me.Uid, "", "", "i:event", "", "13:100");
        State.AddMail(me.Uid, "", "", "i:event", "", "14:5");
        State.AddMail(me.Uid, "", "", "i:event", "", "4:2");
        Present_Control box = OpenPresentBox();
        // Three seeded mails plus the attendance mail give four header items.
        Assert.Equal(4, box.headerItems.Count);   // with the login's 500 gold
        // Ids are joined with "|" in header order, which is the form the single delete request
        // below expects.
        string ids = string.Join("|", box.headerItems.Select(h => h.mailId));
        int mark = Mark();

        box.UI.onClicked_AllRecived();
        Yes();

        // Gold is 500 from attendance plus 100 from "13:100", so 600; gem 5 comes from "14:5".
        Assert.True(World.Run(() => State.GetValue(me, "gold") == "600"));
        // The save lists gem, gold, then the serialized normal items, and that serialization
        // already includes the 2 units of item 4 from "4:2".
        string saved = "se|gem|5|gold|600|normal_items|" + AManager.instance.normalitem.get_ItemSerialize();
        // All four mails are deleted in one request before one combined save.
        Assert.Equal(new[] { "m_d|" + ids, saved }, Since(mark));
        Assert.Equal("5", State.GetValue(me, "gem"));
        Assert.Equal(2, AManager.instance.normalitem.GetNormalItems[4].Count);
        Assert.Empty(State.MailsOf(me.Uid));
        Assert.Equal(600, AManager.instance.basic.Coins);
        Assert.Equal(5, AManager.instance.basic.Cash);
    }

    [Fact]
    public void ReceivingAPenPackageSavesThePensAndReceiveAllLeavesItAlone()
    {
        GameServer.Account me = Lobby(World.NewId("me"));
        // Removing every mail of this account drops the attendance gold, so the package is the
        // only header item.
        lock (State.Sync) State.Mails.RemoveAll(m => m.OwnerUid == me.Uid);   // no attendance gold: the package alone
        // One mail carries two entries for item 1, counts 2 and 3.
        State.AddMail(me.Uid, "", "", "i:event", "", "1:2,1:3");
        Newtonsoft.Json.Linq.JObject shop = Catalogue();
        // Adds a catalogue entry for item 1 with name "Pen" before the shop data is loaded, so the
        // box can show the package.
        shop["1"] = Newtonsoft.Json.Linq.JObject.Parse("{ 'name': 'Pen', 'icon': 'pen', 'add': '1' }");
        AManager.instance.LoadShopData(shop);
        Present_Control box = OpenPresentBox();
        Present_Model.Save_HeaderItem package = Assert.Single(box.headerItems);

        box.UI.onClicked_AllRecived();
        Yes();
        // Receive All skips this package, so after it the same mail is still the only header item.
        World.Settle();
        Assert.Equal(package.mailId, Assert.Single(box.headerItems).mailId);

        int mark = Mark();
        PresentSlotObject slot = Assert.Single(Rows<PresentSlotObject>(BBS_Control.instance.presentView));
        slot.transform.FindChild("Recived Button").GetComponent<UIButton>().OnClick();
        Yes();
        Assert.True(World.Run(() => State.GetValue(me, "pen") == "10"));   // 5 + 2 + 3
        // Receiving it by its own button deletes the mail and saves the pen total in one save
        // request.
        Assert.Equal(new[] { "m_d|" + package.mailId, "se|pen|10" }, Since(mark));
        Assert.Empty(State.MailsOf(me.Uid));
    }

    [Fact]
    public void AMemoIsMarkedReadOnItsTabAndTheReplyGoesToTheSenderByNick()
    {
        string meNick = World.NewId("me");
        GameServer.Account me = Lobby(meNick);
        GameServer.Account other = Other(World.NewId("fr"));
        GameServer.Mail memo = State.AddMail(me.Uid, other.Uid, other.Nick, "m:hello there", "", "");
        Present_Control box = OpenPresentBox();
        int mark = Mark();

        BBS_Control.instance.memoButton.OnClick();
        // Opening the memo tab marks the unread memo read on the server, which clears its IsNew
        // flag.
        Assert.True(World.Run(() => !memo.IsNew));
        Assert.Equal("m_r|" + memo.Id, Assert.Single(Since(mark)));
        Assert.True(World.Run(() => !box.memoList.Single().isRead));   // true marks an unread memo here

        // The memo slot shows the sender's nick and the memo text without its "m:" prefix.
        SNS_BBS_MemoSlot slot = Assert.Single(Rows<SNS_BBS_MemoSlot>(BBS_Control.instance.transform.FindChild("UI/Memo Panel/grid")));
        Assert.Equal(other.Nick, slot.gui.nick.text);
        Assert.Equal("hello there", slot.gui.msg.text);
        slot.replyButton.OnClick();
        Yes();
        MemoReply_Panel reply = MemoReply_Panel.instance;
        Assert.True(reply.gameObject.activeSelf);
        // The reply panel addresses the memo's sender.
        Assert.Equal("To. " + other.Nick, reply.gui.friend.text);
        reply.transform.FindChild("memo Input").GetComponent<UIInput>().value = "thanks";
        UIButton send = reply.transform.FindChild("memo Input/Send Button").GetComponent<UIButton>();
        // While the sender's account is gone the server refuses the memo: the panel stays and says so.
        lock (State.Sync) other.Deleted = true;
        // Text id 180 is mapped to "not sent" for this block only, so the popup the refusal raises
        // can be recognised.
        OptionScenes.WithTexts(new Dictionary<int, string> { [180] = "not sent" }, () =>
        {
            send.OnClick();
            Yes();
            Assert.True(World.Run(() => OptionScenes.PopupText() == "not sent"));
        });
        // After the refusal the reply panel is still open with its input, so the same Send button
        // can be pressed again.
        Assert.True(reply.gameObject.activeSelf);
        Yes();
        // Restoring the account lets the second send through.
        lock (State.Sync) other.Deleted = false;
        mark = Mark();
        send.OnClick();
        Yes();

        GameServer.Mail sent = null;
        // The lambda assigns the first mail found for the recipient, so once Run succeeds, sent
        // holds that mail.
        Assert.True(World.Run(() => (sent = State.MailsOf(other.Uid).FirstOrDefault()) != null));
        // The request reads "m_s_nick|recipient nick|sender nick|title||": the memo is addressed
        // by nick, and the two trailing fields are empty for a memo.
        Assert.Equal("m_s_nick|" + other.Nick + "|" + meNick + "|m:thanks||", Assert.Single(Since(mark)));
        Assert.Equal(me.Uid, sent.SenderUid);
        Assert.Equal(meNick, sent.SenderName);
        Assert.Equal("m:thanks", sent.Title);
    }

    [Fact]
    public void ABeautyLikeIsCollectedIntoTheBeautyCount()
    {
        GameServer.Account me = Lobby(World.NewId("me"));
        GameServer.Account other = Other(World.NewId("fr"));
        // A like is a "b:" mail whose last field is "1".
        GameServer.Mail like = State.AddMail(me.Uid, other.Uid, other.Nick, "b:", "", "1");
        Present_Control box = OpenPresentBox();
        BBS_Control.instance.beautyButton.OnClick();
        SNS_BBS_BeautySlot slot = Assert.Single(Rows<SNS_BBS_BeautySlot>(BBS_Control.instance.transform.FindChild("UI/Beauty Panel/grid")));
        Assert.Equal(other.Nick, slot.nickLabel.text);
        int mark = Mark();

        // Collecting needs no confirmation: it sends m_g for the mail, then saves the new beauty
        // total.
        slot.getButton.OnClick();

        Assert.True(World.Run(() => State.GetValue(me, "beauty") == "1"));
        Assert.Equal(new[] { "m_g|" + like.Id, "se|beauty|1" }, Since(mark));
        Assert.False(like.IsNew);
        Assert.Equal(1, AManager.instance.basic.BeautyValue);
        Assert.True(World.Run(() => box.UI.beautycntLabel.text == "1"));
        // The collected slot hides its get button, so the same like can't be collected twice from
        // this row.
        Assert.False(slot.getButton.gameObject.activeSelf);
    }

    // ---- SNS hub ----

    static SNSManager OpenSns()
    {
        // Both the hub and the friend room prefabs are registered, because visiting a friend from
        // the hub loads the room panel.
        Resources.Register("Prefabs/Panel/SNS Panel", () => SnsPanel());
        Resources.Register("Prefabs/Panel/FriendRoom Panel", () => FriendRoomPanel());
        int mark = Mark();
        Base.StartCoroutine(Base.SNSOpen());
        // The hub is treated as loaded once the "ge|parent|invite" request appears, which is the
        // last of the three requests it sends on opening.
        Assert.True(World.Run(() => Since(mark).Contains("ge|parent|invite")));
        World.Settle();
        return SNSManager.instance;
    }

    [Fact]
    public void TheHubListsAFriendRequestAndAcceptingItMakesBothFriends()
    {
        GameServer.Account me = Lobby(World.NewId("me"));
        GameServer.Account other = Other(World.NewId("fr"));
        // The other player asked to be friends.
        me.Requests.Add(new GameServer.FriendRequest { FromUid = other.Uid, Date = State.Now });
        int mark = Mark();

        SNSManager sns = OpenSns();

        // Opening the hub fetches the friend list, then the request list, then the parent and
        // invite values.
        Assert.Equal(new[] { "friend|my_list", "friend|req_list", "ge|parent|invite" }, Since(mark));
        Assert.Empty(sns.friendList);
        Assert.Equal(other.Nick, Assert.Single(sns.requestFriendList).Nick);
        // The invite count starts at 0 because no one has registered this player as inviter.
        Assert.Equal(0, sns.invite_Count);

        sns.Clicked_Wait();
        SNS_Wait_FriendSlot slot = Assert.Single(Rows<SNS_Wait_FriendSlot>(Wait_Control.instance.RequestView));
        Assert.Equal(other.Nick, slot.gui.nick.text);
        mark = Mark();
        slot.rightButton.OnClick();
        Yes();

        // Accepting is done when both requests are sent and the client's request list is empty.
        Assert.True(World.Run(() => Since(mark).Count == 2 && sns.requestFriendList.Count == 0));
        // Accept names the requester by nick and is followed by a fresh friend list request.
        Assert.Equal(new[] { "friend|accept|" + other.Nick, "friend|my_list" }, Since(mark));
        // Accepting on the server adds each account to the other's friend list and clears the
        // request.
        Assert.Contains(other.Uid, me.Friends);
        Assert.Contains(me.Uid, other.Friends);
        Assert.Empty(me.Requests);
        Assert.Empty(Rows<SNS_Wait_FriendSlot>(Wait_Control.instance.RequestView));
    }

    [Fact]
    public void AFriendInTheListGetsAMemoAndCanBeDeleted()
    {
        string meNick = World.NewId("me");
        GameServer.Account me = Lobby(meNick);
        GameServer.Account other = Other(World.NewId("fr"));
        // The friendship is set on both accounts so the hub lists the other player on opening.
        me.Friends.Add(other.Uid);
        other.Friends.Add(me.Uid);
        SNSManager sns = OpenSns();
        Assert.Equal(other.Nick, Assert.Single(sns.friendList).Nick);
        SNS_GameFriend_Slot slot = Assert.Single(Rows<SNS_GameFriend_Slot>(Friend_Control.instance.slotlist));
        Assert.Equal(other.Nick, slot.gui.nick.text);

        slot.memoButton.OnClick();
        Memo_Control memo = Memo_Control.instance;
        Assert.True(memo.gameObject.activeSelf);
        Assert.Equal("To. " + other.Nick, memo.gui.friend.text);
        memo.memoInput.value = "see you";
        int mark = Mark();
        memo.sendButton.OnClick();

        GameServer.Mail sent = null;
        Assert.True(World.Run(() => (sent = State.MailsOf(other.Uid).FirstOrDefault()) != null));
        Assert.Equal("m_s_nick|" + other.Nick + "|" + meNick + "|m:see you||", Assert.Single(Since(mark)));
        Assert.Equal("m:see you", sent.Title);
        Assert.Equal(me.Uid, sent.SenderUid);
        // A sent memo closes the memo panel.
        Assert.True(World.Run(() => !memo.gameObject.activeSelf));
        // A memo holding the field separator arrives whole.
        slot.memoButton.OnClick();
        // "|" also separates request fields, yet the stored title below is "m:a|b", so the whole
        // text arrives as one title.
        memo.memoInput.value = "a|b";
        memo.sendButton.OnClick();
        Assert.True(World.Run(() => State.MailsOf(other.Uid).Any(m => m.Title == "m:a|b")));

        // Deleting a friend asks for confirmation, then removes the link from both accounts and
        // from the client's list.
        slot.deleteButton.OnClick();
        Yes();
        Assert.True(World.Run(() => sns.friendList.Count == 0));
        Assert.Empty(me.Friends);
        Assert.Empty(other.Friends);
    }

    [Fact]
    public void SearchFindsAPlayerSendsARequestRegistersTheInviterAndVisitsARandomRoom()
    {
        string meNick = World.NewId("me");
        GameServer.Account me = Lobby(meNick);
        GameServer.Account other = Other(World.NewId("fr"));
        SNSManager sns = OpenSns();
        sns.Clicked_Search();
        World.Settle();
        // The search panel's instance is read through its field name instacne as it stands.
        Search_Control search = Search_Control.instacne;

        search.findInput.value = other.Nick;
        search.onClicked_FindNick();
        Visit_SlotObject found = search.findSlotObject;
        Assert.True(World.Run(() => found.gameObject.activeSelf));
        Assert.Equal(other.Nick, found.gui.nick.text);
        // The request button on the found player's row files a friend request from this account on
        // the other's.
        found.ReqFriButton.OnClick();
        Yes();
        Assert.True(World.Run(() => other.Requests.Any(r => r.FromUid == me.Uid)));

        // The inviter code is the inviter's nick (PARENT).
        search.inviteInput.value = other.Nick;
        search.onClicked_Invite();
        Yes();
        // Registering stores the nick as this account's "parent" and sets the inviter's "invite"
        // value to "1".
        Assert.True(World.Run(() => sns.Search_Parent == other.Nick));
        Assert.Equal(other.Nick, State.GetValue(me, "parent"));
        Assert.Equal("1", State.GetValue(other, "invite"));
        // Registration turns off the invite button's collider, so the code can't be sent again
        // from this panel.
        Assert.False(search.inviteButton.GetComponent<Collider>().enabled);

        int mark = Mark();
        search.transform.FindChild("Friend Search Panel/Buttons/Random Button").GetComponent<UIButton>().OnClick();
        // A random visit sends "rand|" and then a room request for the nick it got back.
        Assert.True(World.Run(() => Since(mark).Count == 2));
        Assert.Equal("rand|", Since(mark)[0]);
        // The room request is split on "|": the first field is the verb and the second the nick,
        // which must be a real account other than this one.
        string[] visit = Since(mark)[1].Split('|');
        Assert.Equal("ge_n", visit[0]);
        Assert.NotNull(State.FindByNick(visit[1]));
        Assert.NotEqual(meNick, visit[1]);
    }

    [Fact]
    public void SearchingANickThatDoesNotExistShowsNoResult()
    {
        Lobby(World.NewId("me"));
        SNSManager sns = OpenSns();
        sns.Clicked_Search();
        World.Settle();
        Search_Control search = Search_Control.instacne;
        string nobody = World.NewId("nobody");
        search.findInput.value = nobody;
        int mark = Mark();

        search.onClicked_FindNick();

        // A search that finds no one sends only the find request.
        Assert.True(World.Run(() => Since(mark).Count == 1));
        World.Settle();
        Assert.Equal("friend|find|" + nobody, Since(mark).Single());
        // With no result the result row stays hidden, and its label does not show the searched
        // nick.
        Assert.False(search.findSlotObject.gameObject.activeSelf);
        Assert.NotEqual(nobody, search.findSlotObject.gui.nick.text);
    }

    // ---- a friend's room ----

    [Fact]
    public void AFriendsRoomShowsTheirValuesDressesTheAvatarAndTakesOneBeautyLike()
    {
        string meNick = World.NewId("me");
        GameServer.Account me = Lobby(meNick);
        GameServer.Account other = Other(World.NewId("fr"));
        // The asserts below show what this sets on the other account: the target Phil, the worn
        // parts 101 and 301, and a beauty value of "2".
        Dress(other, "Phil", "101,301", "2");
        me.Friends.Add(other.Uid);
        other.Friends.Add(me.Uid);
        SNSManager sns = OpenSns();
        SNS_GameFriend_Slot slot = Assert.Single(Rows<SNS_GameFriend_Slot>(Friend_Control.instance.slotlist));
        int mark = Mark();

        slot.visitButton.OnClick();
        Yes();

        Assert.True(World.Run(() => FriendRoom_Control.instacne != null && FriendRoom_Control.instacne.friendInfo != null));
        World.Settle();
        // A single room request lists every value the room reads for the friend, by nick.
        Assert.Equal("ge_n|" + other.Nick + "|nick|statvalue|totalvalue|target|cinema|puton_parts|beauty", Assert.Single(Since(mark)));
        FriendRoom_Control room = FriendRoom_Control.instacne;
        Assert.Equal(TargetsName.Phil, room.thisTarget);
        Assert.Equal(new[] { 101, 301 }, room.friendInfo.partslist);
        Transform ui = room.UI.transform;
        Assert.Equal(other.Nick, ui.FindChild("Side Left/Name/Label").GetComponent<UILabel>().text);
        Assert.Equal("2", ui.FindChild("Side Right/beauty window/layer/Label").GetComponent<UILabel>().text);
        // Charm 12 plus the hair's 5, stately 8 plus the blouse's 3.
        Assert.Equal("17", ui.FindChild("Side Left/now Stat/Sprite_Frame/Grid/Sprite_Line/Label_Value").GetComponent<UILabel>().text);
        Assert.Equal("11", ui.FindChild("Side Left/now Stat/Sprite_Frame/Grid/Sprite_Line (1)/Label_Value").GetComponent<UILabel>().text);
        // The visit pushes VISITROOM onto the current scene's panel queue.
        Assert.Equal(SUBMENU.VISITROOM, GameManager.Instance.SceneStack.Peek().queuePanel.Peek());
        // The avatar wears the friend's parts.
        Assert.NotNull(Live2d_Manager.instance.Live2dAvatar);
        // The client's worn parts switch to the friend's parts 101 and 301 for the avatar.
        Assert.Equal(101, AManager.instance.partsitem.GetPutOnParts[ITEMTYPE.HAIR].Idx);
        Assert.Equal(301, AManager.instance.partsitem.GetPutOnParts[ITEMTYPE.TOPS].Idx);

        UIButton beauty = ui.FindChild("Side Right/beauty window/beauty Button").GetComponent<UIButton>();
        mark = Mark();
        beauty.OnClick();
        Yes();
        Assert.True(World.Run(() => State.MailsOf(other.Uid).Any()));
        // A like first appends the friend's nick plus "|" to this player's beauty_list, then mails
        // the friend a "b:" with "1" in its last field.
        Assert.Equal(new[] { "ap|beauty_list|\"" + other.Nick + "|\"", "m_s_nick|" + other.Nick + "|" + meNick + "|b:||1" }, Since(mark));
        // The server's beauty_list now holds the nick followed by "|".
        Assert.Equal(other.Nick + "|", State.GetValue(me, "beauty_list"));
        GameServer.Mail like = State.MailsOf(other.Uid).Single();
        Assert.Equal("b:", like.Title);
        Assert.Equal(me.Uid, like.SenderUid);
        Assert.Contains(other.Nick, AManager.instance.basic.Beauty_List);

        // A second like for the same friend only tells so.
        World.Settle();
        mark = Mark();
        beauty.OnClick();
        Yes();
        World.Settle();
        // The repeated like sends no request and adds no mail.
        Assert.Empty(Since(mark));
        Assert.Single(State.MailsOf(other.Uid));
    }

    // ---- ranking ----

    [Fact]
    public void TheRankingShowsTheRewardsAndBothPlayersInBeautyOrderAndVisitsTheOther()
    {
        string meNick = World.NewId("me");
        GameServer.Account me = Lobby(meNick);
        GameServer.Account other = Other(World.NewId("fr"));
        // The other account gets 2,100,000,000 beauty and this player 2,000,000,000, both below
        // int.MaxValue (2,147,483,647), so the other player ranks first.
        Dress(other, "Im", "101", "2100000000");
        State.SetValue(me, "beauty", "2000000000");
        Resources.Register("Prefabs/Panel/Ranking Panel", () => RankingPanel());
        Resources.Register("Prefabs/Panel/FriendRoom Panel", () => FriendRoomPanel());
        int mark = Mark();

        Base.StartCoroutine(Base.rankOpen());

        Assert.True(World.Run(() => Ranking_Manager.instance != null && Ranking_Manager.instance.MODEL.rankList != null));
        World.Settle();
        // Opening the ranking requests the reward message, then this player's beauty ranking with
        // 20 as the last field; the list below holds 20 entries.
        Assert.Equal(new[] { "rank_msg|beauty", "rank_my|beauty|20" }, Since(mark));
        Transform ui = Ranking_Manager.instance.UI.transform;
        // The first reward slot shows 100 gems, and the third covers places 4 to 10 with gold.
        Assert.Equal("x100", ui.FindChild("reward info/root/Grid/reward slot 1th/cnt Label").GetComponent<UILabel>().text);
        Assert.Equal("Gem", ui.FindChild("reward info/root/Grid/reward slot 1th/itemname Label").GetComponent<UILabel>().text);
        Assert.Equal("Gold", ui.FindChild("reward info/root/Grid/reward slot 3th/itemname Label").GetComponent<UILabel>().text);
        Assert.StartsWith("4 ~ 10", ui.FindChild("reward info/root/Grid/reward slot 3th/no Label").GetComponent<UILabel>().text);
        // This player's place is 2, behind the other account.
        Assert.Equal("2", ui.FindChild("reward info/root/txt spr myranking/Label").GetComponent<UILabel>().text);

        List<Ranking_UserBeautyRank> ranks = Ranking_Manager.instance.MODEL.rankList;
        // The list holds 20 rows, while only two accounts were given beauty in this test.
        Assert.Equal(20, ranks.Count);
        Assert.Equal(other.Nick, ranks[0].nickname);
        Assert.Equal("2100000000", ranks[0].beautypoint);
        Assert.Equal(meNick, ranks[1].nickname);
        Assert.Equal("2000000000", ranks[1].beautypoint);

        List<RankingSlotObject> rows = Rows<RankingSlotObject>(Ranking_Manager.instance.MODEL.listView);
        Assert.Equal(20, rows.Count);
        Assert.Equal(other.Nick, rows[0].nickNameLabel.text);
        Assert.True(rows[0].visitButton.gameObject.activeSelf);
        Assert.False(rows[1].visitButton.gameObject.activeSelf);   // no visit to one's own room

        mark = Mark();
        rows[0].visitButton.OnClick();
        Assert.True(World.Run(() => FriendRoom_Control.instacne != null && FriendRoom_Control.instacne.friendInfo != null));
        // Visiting from a ranking row sends the same room request by nick as a visit from the
        // friend list, and opens the other player's room with target Im.
        Assert.StartsWith("ge_n|" + other.Nick + "|", Assert.Single(Since(mark)));
        Assert.Equal(TargetsName.Im, FriendRoom_Control.instacne.thisTarget);
    }
}
