using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Device transfer with a change code (DeviceChangeCode, Service, MainManager).</summary>
public class TransferTests : TestHost
{
	readonly string serverUrl;

	public TransferTests()
	{
		serverUrl = EngineHost.GameServer;
	}

	/// <summary>The transfer screen with the inputs, windows and labels its inspector holds.</summary>
	static DeviceChangeCode Screen()
	{
		var go = Inactive("DeviceChangeCode");
		var screen = go.AddComponent<DeviceChangeCode>();
		screen.uiInputChangeCode = Add<UIInput>(go, "ChangeCodeInput");
		screen.uiInputInvitationCode = Add<UIInput>(go, "InvitationCodeInput");
		screen.changeWindow = Add<MessageWindow>(go, "ChangeWindow");
		screen.codeWindow = Add<MessageWindow>(go, "CodeWindow");
		screen.errorWindow = Add<MessageWindow>(go, "ErrorWindow");
		screen.changeCodeLabel = Add<UILabel>(go, "ChangeCode");
		screen.invitationCodeLabel = Add<UILabel>(go, "InvitationCode");
		screen.expirationDateLabel = Add<UILabel>(go, "ExpirationDate");
		screen.errorLabel = Add<UILabel>(go, "Error");
		screen.changeDesLabelList.Add(Add<UILabel>(go, "ChangeDes"));
		screen.invitaionDesLabelList.Add(Add<UILabel>(go, "InvitationDes"));
		screen.exampleChangeLabel = Add<UILabel>(go, "ExampleChange");
		screen.exampleInvitationLabel = Add<UILabel>(go, "ExampleInvitation");
		screen.expirationDateDesLabel = Add<UILabel>(go, "ExpirationDateDes");
		go.SetActive(true);
		return screen;
	}

	/// <summary>Device A asks for a change code; returns the screen showing it.</summary>
	static DeviceChangeCode IssueCode()
	{
		var screen = Screen();
		screen.DeviceLoadChangeCode();
		Assert.True(EngineHost.RunUntil(() => screen.codeWindow.openFlag, 600));
		return screen;
	}

	/// <summary>Enters both codes and runs until the error window shows the refusal.</summary>
	static void Redeem(DeviceChangeCode screen, string invitationCode, string changeCode)
	{
		screen.errorWindow.Close();
		screen.uiInputInvitationCode.value = invitationCode;
		screen.uiInputChangeCode.value = changeCode;
		screen.DeviceExecuteDeviceChange();
		Assert.True(EngineHost.RunUntil(() => screen.errorWindow.openFlag, 600));
	}

	[Fact]
	public void CodeIssuedOnOneDeviceMovesThePlayerToAnother()
	{
		Boot();
		string deviceA = Global.deviceId;
		SaveData.instance.data.userName = "Piyo";
		SaveData.instance.data.coinNum = 1234;
		SaveData.instance.data.diamondPoint = 56;
		var screenA = IssueCode();
		GameServer.User user = server.Store.FindUser(deviceA);
		// The player was saved on the server before the code was issued.
		var routes = server.Requests.Select(r => r.Route).ToList();
		Assert.InRange(routes.IndexOf("user/updateUserStatus"), 0, routes.IndexOf("device/loadChangeCode") - 1);
		Assert.Equal("1234", user.Get("user_state11"));
		Assert.Equal(user.RegisteredId, screenA.invitationCodeLabel.text);
		Assert.Equal(user.RegisteredId, SaveData.instance.data.resisteredId);
		string changeCode = screenA.changeCodeLabel.text;
		Assert.True(server.Store.ChangeCodes.ContainsKey(changeCode));
		Assert.NotEqual("", screenA.expirationDateLabel.text);

		// Device B: a fresh install enters both codes.
		Restart();
		EngineHost.PersistentDataPath = Path.Combine(dataPath, "deviceB");
		Boot();
		string deviceB = Global.deviceId;
		Assert.NotEqual(deviceA, deviceB);
		Assert.Equal(0, SaveData.instance.data.coinNum);
		var screenB = Screen();
		screenB.uiInputInvitationCode.value = user.RegisteredId;
		screenB.uiInputChangeCode.value = changeCode;
		screenB.DeviceExecuteDeviceChange();
		// The server's copy replaces the player, and the game starts again from the title.
		Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScenes.Count == 2 && !SceneManager2.instance.loading.activeSelf, 900));
		Assert.Equal(new[] { "Title", "Title" }, EngineHost.LoadedScenes);
		Assert.Same(user, server.Store.FindUser(deviceB));
		Assert.Null(server.Store.FindUser(deviceA));

		// Saved on device B.
		Restart();
		EngineHost.PersistentDataPath = Path.Combine(dataPath, "deviceB");
		Boot();
		Assert.Equal("Piyo", SaveData.instance.data.userName);
		Assert.Equal(1234, SaveData.instance.data.coinNum);
		Assert.Equal(56, SaveData.instance.data.diamondPoint);
		Assert.Equal(user.RegisteredId, SaveData.instance.data.resisteredId);
	}

	[Fact]
	public void WrongCodesAreRefusedWithTheirMessage()
	{
		Boot();
		string deviceA = Global.deviceId;
		var screen = IssueCode();
		string changeCode = screen.changeCodeLabel.text;
		string invitationCode = screen.invitationCodeLabel.text;

		// On the device that issued it: refused, with the general message.
		Redeem(screen, invitationCode, changeCode);
		Assert.Equal(LocalizationCustom.Get("459"), screen.errorLabel.text);

		Restart();
		EngineHost.PersistentDataPath = Path.Combine(dataPath, "deviceB");
		Boot();
		screen = Screen();
		// A code that does not exist.
		Redeem(screen, invitationCode, changeCode == "100000000" ? "100000001" : "100000000");
		Assert.Equal(LocalizationCustom.Get("458"), screen.errorLabel.text);

		// Without both codes nothing is sent.
		int before = server.Requests.Count;
		screen.uiInputChangeCode.value = "";
		screen.DeviceExecuteDeviceChange();
		EngineHost.RunFrames(10);
		Assert.Equal(before, server.Requests.Count);

		// The player stays where it was.
		Assert.Equal(deviceA, server.Store.FindUser(deviceA).DeviceId);
		Assert.Equal(new[] { "Title" }, EngineHost.LoadedScenes);
	}

	[Fact]
	public void CodeCanBeAskedForAgainAfterTheSaveFailed()
	{
		Boot();
		var screen = Screen();
		// No server answers the save.
		var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		closed.Start();
		EngineHost.GameServer = "http://127.0.0.1:" + ((System.Net.IPEndPoint)closed.LocalEndpoint).Port;
		closed.Stop();
		screen.DeviceLoadChangeCode();
		Assert.True(EngineHost.RunUntil(() => EngineHost.Log.Contains("セーブ失敗"), 600));
		Assert.False(screen.codeWindow.openFlag);
		// The first scene's dialog tells the player the connection failed.
		Assert.True(MainManager.instance.informationDialog.openFlag);
		Assert.Equal(LocalizationCustom.Get("304"), MainManager.instance.informationDialog.text);

		EngineHost.GameServer = serverUrl;
		screen.DeviceLoadChangeCode();
		Assert.True(EngineHost.RunUntil(() => screen.codeWindow.openFlag, 600));
		Assert.True(server.Store.ChangeCodes.ContainsKey(screen.changeCodeLabel.text));
	}
}
