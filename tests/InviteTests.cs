/*
 * Tests the invite popup against the test host's game server. Popup wires an InviteManager to its
 * UI parts, filling private fields by reflection through Set, and Get reads them back. Submit
 * types a code, sends the OK message, and waits for the popup's answer in the error label. The
 * first test checks the reward rows, the meter and an accepted code, and that the saved flag
 * survives a restart. The second test checks the refused cases.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The invite reward tiers and entering a friend's invite code (InviteManager).</summary>
public class InviteTests : TestHost
{

	/// <summary>
	/// Writes a private instance field by name. GetField returns null for a name that does not
	/// exist, so a renamed field makes the test fail with a NullReferenceException rather than
	/// silently skipping the assignment.
	/// </summary>
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>
	/// Reads a private instance field by name and casts it to T. A wrong T throws
	/// InvalidCastException.
	/// </summary>
	static T Get<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	/// <summary>The invite popup as its scene holds it: the code window, the reward list with its row template, the meter.</summary>
	static InviteManager Popup()
	{
		var go = Inactive("Invite");
		var invite = go.AddComponent<InviteManager>();
		invite.input = Add<UIInput>(go, "Input");
		invite.messageWindow = Add<MessageWindow>(go, "InviteCodeWindow");
		invite.titleText = Add<UILabel>(go, "Title");
		invite.defaultText = Add<UILabel>(go, "Default");
		invite.errorLabel = Add<UILabel>(go, "Error");
		var panel = new GameObject("Panel");
		panel.transform.parent = go.transform;
		// The single row under the panel is the template the manager copies for each reward tier.
		// It also counts among the InviteRewardIndex children found later, so the tests wait for
		// three.
		var row = Add<InviteRewardIndex>(panel, "RewardIndex");
		row.getCountLabel = Add<UILabel>(row.gameObject, "Count");
		row.getRankLabel = Add<UILabel>(row.gameObject, "Rank");
		row.itemNameLabel = Add<UILabel>(row.gameObject, "Name");
		row.clearLabel = Add<UILabel>(row.gameObject, "Clear");
		row.icon = Add<UISprite>(row.gameObject, "Icon");
		Set(invite, "rewardIndexBase", row);
		Set(invite, "draggablePanel", panel);
		Set(invite, "inviteMeter", Add<UISprite>(go, "Meter"));
		Set(invite, "inviteNumLabel", Add<UILabel>(go, "InviteNum"));
		Set(invite, "inviteDescriptionLabel", Add<UILabel>(go, "Description"));
		// Activation comes after every reference is assigned, so the component's startup code,
		// which runs on activation, finds all its fields set.
		go.SetActive(true);
		return invite;
	}

	/// <summary>Types the code, presses OK and runs until the popup shows the answer.</summary>
	static void Submit(InviteManager invite, string code)
	{
		// The wait below ends when the label becomes non-empty. Clearing it first keeps a message
		// left by the previous submit from ending the wait at once.
		invite.errorLabel.text = "";
		invite.input.value = code;
		invite.SendMessage("SubmitInviteOkButton");
		// The answer comes from a server request, so the host is stepped until the label changes,
		// for at most 600 steps.
		Assert.True(EngineHost.RunUntil(() => invite.errorLabel.text != "", 600));
	}

	[Fact]
	public void TiersShowAndAFriendsCodeIsAccepted()
	{
		Boot();
		GameServer.User me = server.Store.GetOrCreateUser(Global.deviceId);
		me.InviteNum = 3;
		GameServer.User friend = server.Store.GetOrCreateUser("friend-device");

		var invite = Popup();
		var panel = Get<GameObject>(invite, "draggablePanel");
		// The rows are built only once the server's tier list arrives, so the test polls for them
		// instead of reading them straight away.
		Assert.True(EngineHost.RunUntil(() => panel.GetComponentsInChildren<InviteRewardIndex>().Length == 3, 600));
		var rows = panel.GetComponentsInChildren<InviteRewardIndex>();
		Assert.Equal(new[] { "コイン", "ハート", "とり" }, rows.Select(r => r.itemNameLabel.text));
		Assert.Equal(new[] { "1000", "5", "1" }, rows.Select(r => r.getCountLabel.text));
		// One item shows no count.
		Assert.Equal(new[] { true, true, false }, rows.Select(r => r.getCountLabel.gameObject.activeSelf));
		// The third tier's rank text is message 265 followed by its threshold, 5 invites.
		Assert.Equal(LocalizationCustom.Get("265") + "5", rows[2].getRankLabel.text);
		// Three invites clear the tiers needing 1 and 3.
		Assert.Equal(new[] { true, true, false }, rows.Select(r => r.clearLabel.gameObject.activeSelf));
		// With 3 invites of the top tier's 5, the meter fills 3 / 5 = 0.6, and the label shows the
		// same fraction.
		Assert.Equal(0.6f, Get<UISprite>(invite, "inviteMeter").fillAmount, 3);
		Assert.Equal("3 / 5", Get<UILabel>(invite, "inviteNumLabel").text);

		invite.SendMessage("OpenInviteCodeWindow");
		Assert.True(invite.messageWindow.openFlag);
		Assert.Equal(LocalizationCustom.Get("263"), invite.titleText.text);
		// A valid code from another user is answered with message 262, which sets the saved
		// inviteCodeFlag.
		Submit(invite, friend.RegisteredId);
		Assert.Equal(LocalizationCustom.Get("262"), invite.errorLabel.text);
		Assert.True(SaveData.instance.data.inviteCodeFlag);
		// The friend's invite counts, with the first tier's present.
		Assert.Equal(friend.UserId, me.InvitedBy);
		Assert.Equal(1, friend.InviteNum);
		Assert.Contains(server.Store.Presents, p => p.UserId == friend.UserId && p.PresentType == 1 && p.ElementVolume == 1000);
		// The popup closes by itself about two seconds later.
		Assert.True(MainManager.instance.fillter.activeSelf);
		// After 60 frames the window is still open; it then closes within the next 120 frames, and
		// the filter goes with it.
		EngineHost.RunFrames(60);
		Assert.True(invite.messageWindow.openFlag);
		Assert.True(EngineHost.RunUntil(() => !invite.messageWindow.openFlag, 120));
		Assert.False(MainManager.instance.fillter.activeSelf);

		// Kept: the code window no longer opens.
		Restart();
		// The data path is set between Restart and Boot, so the new boot reloads the same save and
		// inviteCodeFlag is still set.
		EngineHost.PersistentDataPath = dataPath;
		Boot();
		Assert.True(SaveData.instance.data.inviteCodeFlag);
		invite = Popup();
		invite.SendMessage("OpenInviteCodeWindow");
		// With the flag set, OpenInviteCodeWindow leaves the window closed.
		Assert.False(invite.messageWindow.openFlag);
	}

	[Fact]
	public void RefusedCodesShowTheirErrorAndKeepTheWindowOpen()
	{
		Boot();
		var invite = Popup();
		Assert.True(EngineHost.RunUntil(() => Get<GameObject>(invite, "draggablePanel").GetComponentsInChildren<InviteRewardIndex>().Length == 3, 600));
		GameServer.User me = server.Store.FindUser(Global.deviceId);
		invite.SendMessage("OpenInviteCodeWindow");

		// Nothing typed: refused here, without a request.
		int before = server.Requests.Count;
		invite.SendMessage("SubmitInviteOkButton");
		Assert.Equal(LocalizationCustom.Get("260"), invite.errorLabel.text);
		Assert.Equal(before, server.Requests.Count);

		// A code nobody has, and the player's own.
		Submit(invite, me.RegisteredId == "100000000" ? "100000001" : "100000000");
		Assert.Equal(LocalizationCustom.Get("260"), invite.errorLabel.text);
		Submit(invite, me.RegisteredId);
		Assert.Equal(LocalizationCustom.Get("261"), invite.errorLabel.text);
		// A player who already entered one.
		me.InvitedBy = server.Store.GetOrCreateUser("friend-device").UserId;
		Submit(invite, server.Store.FindUser("friend-device").RegisteredId);
		Assert.Equal(LocalizationCustom.Get("259"), invite.errorLabel.text);

		// None of the refusals sets the flag. Unlike an accepted code, the window is still open
		// after 180 frames.
		Assert.False(SaveData.instance.data.inviteCodeFlag);
		EngineHost.RunFrames(180);
		Assert.True(invite.messageWindow.openFlag);
	}
}
