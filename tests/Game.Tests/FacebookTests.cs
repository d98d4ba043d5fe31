/*
 * Covers the Facebook friends and prizes screens and the AVFacebook wrapper. FB is given a
 * PlayerId and canned graph responses keyed by request path. Screen builds the UI objects in code.
 * Tests then send the messages the buttons send and check labels, active buttons, stored AVPrefs
 * keys and listener callbacks. Invite times sit under InviteFBFriend_ plus the friend's name, as
 * the seconds value SecondsSince produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorriRo;
using UnityEngine;
using Xunit;

public class FacebookTests : GameTest
{
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static tk2dTextMesh Label(GameObject parent) { return Child(parent, "Label").AddComponent<tk2dTextMesh>(); }

	/// <summary>
	/// Lets the JSON builders use single quotes. Friend and Score each build one entry, and Data
	/// wraps entries in the graph's data array.
	/// </summary>
	static string Json(string s) { return s.Replace('\'', '"'); }
	static string Friend(string id, string name) { return Json("{'id':'" + id + "','name':'" + name + "','picture':{'data':{'url':'http://pics/" + id + "'}}}"); }
	static string Score(string id, string name, int score) { return Json("{'user':{'id':'" + id + "','name':'" + name + "'},'score':" + score + "}"); }
	static string Data(params string[] items) { return "{\"data\":[" + string.Join(",", items) + "]}"; }
	/// <summary>
	/// new DateTime() is the start of year 1, so this yields the timestamp form read back from the
	/// invite keys.
	/// </summary>
	static string SecondsSince(DateTime t) { return (t - new DateTime()).TotalSeconds.ToString(); }

	static MeterController Meter(GameObject parent)
	{
		GameObject go = Child(parent, "Meter");
		MeterController m = go.AddComponent<MeterController>();
		m.meter = Child(go, "Bar").AddComponent<tk2dClippedSprite>();
		// The bar bounds are 4 wide; the meter test checks the right cap against that width.
		m.meter.renderer.bounds = new Bounds(Vector3.zero, new Vector3(4f, 1f, 0f));
		m.rightCap = Child(go, "RightCap");
		m.label = Label(go);
		return m;
	}

	static GameObject FriendCellPrefab()
	{
		// Instantiated once per invitable friend. Both invite and poke buttons exist so tests can
		// see which one is active.
		GameObject p = EngineHost.CreatePrefab("FriendCell");
		p.AddComponent<tk2dUILayout>();
		FacebookFriendCellController c = p.AddComponent<FacebookFriendCellController>();
		c.face = Child(p, "Face").AddComponent<MeshRenderer>();
		c.nameLabel = Label(p);
		c.dateLabel = Label(p);
		c.backgroundSprite = Child(p, "Background").AddComponent<tk2dSprite>();
		c.inviteButton = Child(p, "Invite");
		c.inviteButton.AddComponent<tk2dSprite>();
		c.inviteButton.AddComponent<tk2dButton>();
		c.pokeButton = Child(p, "Poke");
		return p;
	}

	static FacebookGiftCellController Gift(GameObject parent, int index, FacebookGiftCellController.PrizeType type, int value)
	{
		GameObject go = Child(parent, "Gift");
		FacebookGiftCellController g = go.AddComponent<FacebookGiftCellController>();
		g.index = index;
		g.prizeType = type;
		g.prizeValue = value;
		g.face = Child(go, "Face").AddComponent<MeshRenderer>();
		g.defaultFace = new Texture2D(8, 8);
		g.prizeSprite = Child(go, "Prize").AddComponent<tk2dSprite>();
		g.indexLabel = Label(go);
		g.nameLabel = Label(go);
		g.prizeValueLabel = Label(go);
		g.backgroundSprite = Child(go, "Background").AddComponent<tk2dSprite>();
		g.inviteButton = Child(go, "Invite");
		g.claimButton = Child(go, "Claim");
		return g;
	}

	// The friends and prizes screens as the scene holds them: prizes of 100 coins, 2 spins and 5 gems.
	static FacebookFriendsController Screen(MainScene scene)
	{
		// The root stays inactive until every field is set, because Unity holds back Awake and
		// OnEnable on an inactive object until it activates. The frame after activation lets its
		// startup run.
		GameObject root = new GameObject("FacebookFriends");
		root.SetActive(false);
		FacebookFriendsController f = root.AddComponent<FacebookFriendsController>();
		f.hud = scene.hud;
		f.friendsInvitedMeter = Meter(root);
		f.friendsPlayingMeter = Meter(root);
		GameObject content = Child(root, "Content");
		f.invitedFriendsContent = content.AddComponent<tk2dUILayoutContainerSizer>();
		f.invitedFriendsScrollArea = Child(root, "ScrollArea").AddComponent<tk2dUIScrollableArea>();
		f.invitedFriendsScrollArea.contentContainer = content;
		f.inviteSelectedFriendsButton = Child(root, "InviteSelected").AddComponent<tk2dButton>();
		f.inviteSelectedFriendsButton.gameObject.AddComponent<tk2dSlicedSprite>();
		f.faceSprite1 = Child(root, "Face1").AddComponent<MeshRenderer>();
		f.faceSprite2 = Child(root, "Face2").AddComponent<MeshRenderer>();
		f.throbber = Child(root, "Throbber");
		f.invitedFriendCellPrefab = FriendCellPrefab();
		// Cells are added in index order: rewardCells[0] is the coin prize, [1] the spins and [2]
		// the gems.
		f.rewardCells.Add(Gift(root, 1, FacebookGiftCellController.PrizeType.Coin, 100));
		f.rewardCells.Add(Gift(root, 2, FacebookGiftCellController.PrizeType.Spin, 2));
		f.rewardCells.Add(Gift(root, 3, FacebookGiftCellController.PrizeType.Gem, 5));
		root.SetActive(true);
		EngineHost.RunFrame();
		return f;
	}

	// The player opens the Facebook prizes page, which signs in.
	static FacebookFriendsController OpenPrizes(MainScene scene)
	{
		FacebookFriendsController f = Screen(scene);
		// The HUD prizes button signs in too; a second of frames lets the login and score requests
		// finish.
		scene.hud.gameObject.SendMessage("DidClickShowFacebookPrizes");
		EngineHost.RunFor(1f);
		return f;
	}

	[Fact]
	public void LoginListsInvitableFriendsSortedAndInvitesTheChosenOne()
	{
		// Carl was invited 3 hours ago, and Zed comes twice with one id. The screen must show two
		// cells, Carl above Zed, with one invited (1 / 2) and none playing (0 / 2).
		AVPrefs.SetString("InviteFBFriend_Carl", SecondsSince(DateTime.UtcNow.AddHours(-3)));
		FB.PlayerId = "10";
		FB.Responses["me/invitable_friends"] = Data(Friend("a1", "Zed"), Friend("a2", "Carl"), Friend("a1", "Zed"));
		MainScene scene = Play();
		Assert.True(scene.fbLogin.gameObject.activeSelf);
		FacebookFriendsController f = Screen(scene);
		// Logging in from the screen hides the first-launch login box, shows the banner and stops
		// the throbber.
		f.gameObject.SendMessage("DidClickLogin");
		EngineHost.RunFor(1f);
		Assert.False(scene.fbLogin.gameObject.activeSelf);
		Assert.True(AVAdMobManager.BannerShown);
		Assert.False(f.throbber.activeSelf);

		// Orders cells top to bottom by y.
		FacebookFriendCellController[] cells = f.invitedFriendsContent.GetComponentsInChildren<FacebookFriendCellController>()
			.OrderByDescending(c => c.transform.localPosition.y).ToArray();
		Assert.Equal(new[] { "Carl", "Zed" }, cells.Select(c => c.nameLabel.text));
		Assert.Equal("Last Invited: 3 hours ago", cells[0].dateLabel.text);
		Assert.True(cells[0].pokeButton.activeSelf && !cells[0].inviteButton.activeSelf);
		Assert.True(cells[1].inviteButton.activeSelf && !cells[1].pokeButton.activeSelf);
		Assert.Equal("1 / 2", f.friendsInvitedMeter.label.text);
		Assert.Equal("0 / 2", f.friendsPlayingMeter.label.text);
		Assert.False(f.inviteSelectedFriendsButton.enabled);

		// Selecting Zed enables the send button and marks his box. Sending stamps him Just Now,
		// stores his key, swaps invite for poke and disables the button again, while Carl's date
		// stays put.
		cells[1].gameObject.SendMessage("DidClickInvite");
		EngineHost.RunFrame();
		Assert.True(f.inviteSelectedFriendsButton.enabled);
		Assert.Equal("facebook_select_box_selected", cells[1].inviteButton.GetComponent<tk2dSprite>().spriteName);

		f.gameObject.SendMessage("DidClickInviteSelectedFriends");
		EngineHost.RunFrame();
		Assert.Equal("Last Invited: Just Now", cells[1].dateLabel.text);
		Assert.True(cells[1].pokeButton.activeSelf);
		Assert.False(f.inviteSelectedFriendsButton.enabled);
		Assert.True(AVPrefs.HasKey("InviteFBFriend_Zed"));
		Assert.Equal("Last Invited: 3 hours ago", cells[0].dateLabel.text);

		// Poking Carl restamps him. Sharing records today's post and sends a Shared link analytics
		// event.
		cells[0].gameObject.SendMessage("DidClickPoke");
		EngineHost.RunFrame();
		Assert.Equal("Last Invited: Just Now", cells[0].dateLabel.text);
		Assert.False(cells[1].shouldInvite);
		f.gameObject.SendMessage("DidClickShareOnFacebook");
		EngineHost.RunFrame();
		Assert.True(AVFacebook.Instance.HasPostedToday());
		Assert.Contains(GoogleAnalyticsAndroid.Events, e => e.action == "Shared link");
	}

	[Fact]
	public void LoginBoxShowsOnFirstLaunchOnly()
	{
		// On first launch the login box shows, and playing as guest hides it, shows the banner and
		// logs the choice. After a relaunch the box stays hidden and the banner comes up by
		// itself.
		MainScene scene = Play();
		Assert.True(scene.fbLogin.gameObject.activeSelf);
		Screen(scene).gameObject.SendMessage("DidClickPlayAsGuest");
		Assert.False(scene.fbLogin.gameObject.activeSelf);
		Assert.True(AVAdMobManager.BannerShown);
		Assert.Contains(GoogleAnalyticsAndroid.Events, e => e.action == "Play as guest");

		EngineHost.Clear();
		AVAdMobManager.BannerShown = false;
		scene = Play();
		Assert.False(scene.fbLogin.gameObject.activeSelf);
		Assert.True(AVAdMobManager.BannerShown);
	}

	[Fact]
	public void ScoresAndInvitableFriendsAreParsedMergedAndSorted()
	{
		FB.PlayerId = "10";
		// Bob has two scores and one entry has an empty id. The result keeps one Bob at 80, drops
		// the empty id and sorts highest first, with the player's 20 as current score.
		FB.Responses[FB.AppId + "/scores"] = Data(Score("10", "Me", 20), Score("2", "Bob", 50), Score("3", "Ann", 70), Score("2", "Bob", 80), Score("", "Nobody", 99));
		// Invitable friends drop the empty id, keep the first name seen for a repeated id, and
		// stay in the order received.
		FB.Responses["me/invitable_friends"] = Data(Friend("a1", "Zed"), Friend("a2", "Carl"), Friend("a1", "Zed Two"), Friend("", "Nobody"));
		AVFacebook fb = AVFacebook.Instance;
		AVFacebookUser[] friends = null, invitable = null;
		fb.OnReceivedFriendInfo += u => friends = u;
		fb.OnReceivedInviteInfo += u => invitable = u;
		fb.Login();
		Assert.Equal(new[] { "Bob 80", "Ann 70", "Me 20" }, friends.Select(u => u.UserName + " " + u.Score));
		Assert.Equal(20, fb.GetCurrentUserScore());
		Assert.Equal(new[] { "a1 Zed", "a2 Carl" }, invitable.Select(u => u.ID + " " + u.UserName));
		Assert.Equal("http://pics/a1", invitable[0].invitePhotoURL);
		Texture2D picture = null;
		invitable[0].OnProfilePictureDownloaded += t => picture = t;
		// Two frames let the picture from invitePhotoURL arrive; the same texture then sits on the
		// cached invitable list.
		EngineHost.RunFrames(2);
		Assert.NotNull(picture);
		Assert.Same(picture, fb.GetInvitableFriends()[0].ProfilePicture);
		// A second request adds Amy to the two already known, giving 3.
		FB.Responses["me/invitable_friends"] = Data(Friend("a3", "Amy"));
		fb.RequestInvitableFriends();
		Assert.Equal(3, invitable.Length);

		// After logout a score request reports an empty list and empties the cache.
		fb.LogOut();
		fb.RequestNewFriendScores();
		Assert.Empty(friends);
		Assert.Empty(fb.GetCachedFriends());
	}

	[Fact]
	public void LoginAnswersOnlyOnceSignedInAndMarksTheFirstSignIn()
	{
		AVFacebook fb = AVFacebook.Instance;
		int logins = 0, firsts = 0;
		fb.OnLoggedIn += () => logins++;
		fb.OnFirstSignIn += () => firsts++;
		// Without a PlayerId the login fails and raises no OnLoggedIn. FBFirstSignIn is stored on
		// the first success, so a later login raises OnLoggedIn again but not OnFirstSignIn.
		fb.Login();
		Assert.False(fb.IsLoggedIn());
		Assert.Equal(0, logins);
		FB.PlayerId = "10";
		fb.Login();
		Assert.True(fb.IsLoggedIn());
		Assert.True(AVPrefs.GetBool("FBFirstSignIn"));
		fb.LogOut();
		fb.Login();
		Assert.Equal(2, logins);
		Assert.Equal(1, firsts);
		Assert.True(fb.HasUserPreviouslySignedIn());
	}

	[Fact]
	public void InvitesPostsAndScoresReachTheirListeners()
	{
		FB.PlayerId = "10";
		AVFacebook fb = AVFacebook.Instance;
		fb.Login();
		List<string> invited = null;
		int posts = 0, scoreReplies = 0, invites = 0;
		fb.OnInvitedFriends += ids => invited = ids;
		fb.OnInviteSuccess += () => invites++;
		fb.OnPostSuccess += () => posts++;
		fb.OnReceivedFriendInfo += u => scoreReplies++;
		Assert.False(fb.HasInvitedFriendsToday());
		// Inviting two friends passes their ids to OnInvitedFriends and marks today's invite.
		// InviteAllUsers with nothing fetched passes an empty list and adds no OnInviteSuccess.
		fb.InviteUsers(new List<AVFacebookUser> { new AVFacebookUser("a1", "Zed", 0), new AVFacebookUser("a2", "Carl", 0) }, "Title", "Message");
		Assert.Equal(new[] { "a1", "a2" }, invited);
		Assert.True(fb.HasInvitedFriendsToday());
		Assert.Equal(1, invites);
		fb.InviteAllUsers("Title", "Message");
		Assert.Empty(invited);
		Assert.Equal(1, invites);

		Assert.False(fb.HasPostedToday());
		fb.OpenPostDialog("Name", "Caption", "http://link");
		EngineHost.RunFrame();
		Assert.Equal(1, posts);
		Assert.True(fb.HasPostedToday());
		// A stored FBLastPostTime from yesterday makes HasPostedToday false.
		AVPrefs.SetString("FBLastPostTime", DateTime.Now.Date.AddDays(-1).ToString());
		Assert.False(fb.HasPostedToday());

		// With true a lower score leaves the higher one (30 stays); with false it replaces it
		// (10). Two score replies reach the listener, and after logout even a forced publish
		// leaves 10.
		fb.PublishNewScore(30, true);
		fb.PublishNewScore(10, true);
		Assert.Equal(30, fb.GetCurrentUserScore());
		fb.PublishNewScore(10, false);
		Assert.Equal(10, fb.GetCurrentUserScore());
		Assert.Equal(2, scoreReplies);
		fb.LogOut();
		fb.PublishNewScoreForced(50);
		Assert.Equal(10, fb.GetCurrentUserScore());
	}

	[Fact]
	public void PlayingFriendsFillPrizeCellsThatPayOnce()
	{
		// A stored time of 0 counts Ann and Bob as invited. Dan plays but was never invited, so
		// two friends play; they fill the coin and spin cells, and the gem cell offers an invite.
		AVPrefs.SetString("InviteFBFriend_Ann", "0");
		AVPrefs.SetString("InviteFBFriend_Bob", "0");
		FB.PlayerId = "10";
		FB.Responses[FB.AppId + "/scores"] = Data(Score("2", "Bob", 5), Score("3", "Ann", 7), Score("4", "Dan", 1));
		MainScene scene = Play();
		FacebookFriendsController f = OpenPrizes(scene);
		Assert.Equal(2, f.numberOfFriendsPlayingTheGame);
		FacebookGiftCellController coins = f.rewardCells[0], spins = f.rewardCells[1], gems = f.rewardCells[2];
		Assert.Equal(new[] { "Ann", "Bob" }, new[] { coins.nameLabel.text, spins.nameLabel.text });
		Assert.True(coins.claimButton.activeSelf && spins.claimButton.activeSelf && !gems.claimButton.activeSelf);
		Assert.True(gems.inviteButton.activeSelf && !coins.inviteButton.activeSelf);
		Assert.Equal("wheel_spin_wheel_icon", spins.prizeSprite.spriteName);

		// Claiming pays 100 coins and 2 spins and greys both cells. After a relaunch that starts
		// logged out, the prizes stay claimed and the coins stay unchanged.
		float startCoins = scene.currency.coins, startSpins = scene.spinCount.spins;
		coins.gameObject.SendMessage("Claim");
		spins.gameObject.SendMessage("Claim");
		EngineHost.RunFrame();
		Assert.Equal(startCoins + 100, scene.currency.coins);
		Assert.Equal(startSpins + 2, scene.spinCount.spins);
		Assert.False(coins.claimButton.activeSelf || spins.claimButton.activeSelf);
		Assert.Equal(Color.grey, coins.prizeSprite.color);
		Assert.Equal(Color.grey, spins.prizeValueLabel.color);

		EngineHost.Clear();
		FB.Logout();
		scene = Play();
		f = OpenPrizes(scene);
		Assert.False(f.rewardCells[0].claimButton.activeSelf || f.rewardCells[1].claimButton.activeSelf);
		Assert.Equal(Color.grey, f.rewardCells[0].prizeSprite.color);
		Assert.Equal(startCoins + 100, scene.currency.coins);
	}

	[Fact]
	public void InviteDatesAndMetersReadAsShown()
	{
		FacebookFriendCellController cell = new GameObject("Cell").AddComponent<FacebookFriendCellController>();
		// Worked cases: under a minute reads Just Now, 45 minutes already reads an hour, 30 hours
		// reads yesterday, 70 days 2 months and 800 days 2 years.
		Func<double, string> ago = s => cell.RelativeDate(DateTime.UtcNow.AddSeconds(-s));
		Assert.Equal("Just Now", ago(30));
		Assert.Equal("a minute ago", ago(60));
		Assert.Equal("10 minutes ago", ago(600));
		Assert.Equal("an hour ago", ago(45 * 60));
		Assert.Equal("3 hours ago", ago(3 * 3600 + 5));
		Assert.Equal("yesterday", ago(30 * 3600));
		Assert.Equal("5 days ago", ago(5 * 86400 + 5));
		Assert.Equal("2 months ago", ago(70 * 86400));
		Assert.Equal("2 years ago", ago(800 * 86400));

		MeterController meter = Meter(new GameObject("Screen"));
		// Three of twenty is 0.15 full, so the clip rect starts at 0.15 - 1 = -0.85. The right cap
		// sits at the bar's full width of 4.
		meter.SetMeter(3, 20);
		Assert.Equal("3 / 20", meter.label.text);
		Assert.Equal(-0.85f, meter.meter.ClipRect.x, 4);
		Assert.Equal(4f, meter.rightCap.transform.localPosition.x);
	}
}
