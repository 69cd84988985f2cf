/*
 * Tests the support-mail form, the naming window and the title notice. Each test boots the game
 * and builds the component's objects by hand: references go in while the object is inactive,
 * private fields are set by reflection, and then the object is activated. It then drives the
 * component and checks labels, opened URLs, saved data and the requests recorded by `server`.
 * Tests that call Restart set PersistentDataPath back to dataPath before booting again, so the
 * second boot reads the same save.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Support mail (ContactManager), naming (NameInputWindow, InputName, UIInputCheckIllegal), notice (InformationManager).</summary>
public class AccountTests : TestHost
{
	readonly string serverUrl;

	public AccountTests()
	{
		serverUrl = EngineHost.GameServer;
	}

	/// <summary>
	/// Looks up a non-public instance field by name. A public field or a misspelled name is not
	/// found, so GetField returns null and the SetValue call throws.
	/// </summary>
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>
	/// Uses the same non-public lookup as Set, then casts the stored value to T; a value of another
	/// type throws InvalidCastException.
	/// </summary>
	static T Get<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	#region Support mail

	/// <summary>The contact form: category popup with its label, the Gmail input, the description and error labels.</summary>
	static ContactManager ContactForm()
	{
		// All references are set before SetActive(true), and one frame is run afterwards. The
		// tests read the popup's items and label immediately after this returns, so both must be
		// filled by then.
		var go = Inactive("Contact");
		var contact = go.AddComponent<ContactManager>();
		var popup = Add<UIPopupList>(go, "Popup");
		var gmail = Add<UIInput>(go, "Gmail");
		gmail.label = Add<UILabel>(gmail.gameObject, "Label");
		Set(contact, "popupList", popup);
		Set(contact, "popupLabel", Add<UILabel>(popup.gameObject, "Label"));
		Set(contact, "gmailInput", gmail);
		Set(contact, "gmailLabel", gmail.label);
		Set(contact, "desLabel", Add<UILabel>(go, "Description"));
		Set(contact, "errorLabel", Add<UILabel>(go, "Error"));
		go.SetActive(true);
		EngineHost.RunFrames(1);
		return contact;
	}

	[Fact]
	public void MailerOpensAMailBuiltFromTheForm()
	{
		Boot();
		// The registered ID is passed through unchanged and appears as the body's "ID" line.
		SaveData.instance.data.resisteredId = "123456789";
		var contact = ContactForm();
		var popup = Get<UIPopupList>(contact, "popupList");
		var popupLabel = Get<UILabel>(contact, "popupLabel");
		Assert.Equal(new[] { "不具合の報告", "ご意見・ご要望", "購入について", "その他" }, popup.items);
		Assert.Equal("不具合の報告", popupLabel.text);

		// The player picks "feedback" and types another provider's address.
		popupLabel.text = popup.items[1];
		// Choosing a category is simulated by writing its text into the popup label, so the mailer
		// takes the category from that label: subject and body below use items[1]. The typed
		// address has a non-gmail domain.
		var gmail = Get<UIInput>(contact, "gmailInput");
		gmail.value = "taro@yahoo.co.jp";
		contact.OpenMailer();

		// OpenMailer rewrites the input itself: the name before "@" is kept and the domain becomes
		// gmail.com.
		Assert.Equal("taro@gmail.com", gmail.value);
		string url = Assert.Single(EngineHost.OpenedUrls);
		// No raw spaces or newlines may appear, so subject and body must be percent-encoded.
		// Splitting on the literal "&body=" then gives exactly two parts.
		Assert.DoesNotContain(" ", url);
		Assert.DoesNotContain("\n", url);
		Assert.StartsWith("mailto:support@mail.example?subject=", url);
		string[] parts = url.Substring("mailto:support@mail.example?subject=".Length).Split("&body=");
		Assert.Equal(2, parts.Length);
		// The subject decodes to the app title followed by the chosen category in 【】 brackets.
		Assert.Equal("Bird Life 【ご意見・ご要望】", Uri.UnescapeDataString(parts[0]));
		// The body starts with the category's prompt and a separator line. The fields follow, with
		// their names padded so the colons line up. Version, OS and device come from Application
		// and SystemInfo, so the expected text is built from the same calls.
		Assert.Equal("ご意見・ご要望をお書きください\n\n---------この線より上は消さないでください---------\n\n"
			+ "Gmail    : taro@gmail.com\n"
			+ "ID       : 123456789\n"
			+ "Ver      : " + Application.version + "\n"
			+ "OS       : " + SystemInfo.operatingSystem + "\n"
			+ "Device   : " + SystemInfo.deviceModel + "\n"
			+ "Language : Japanese\n", Uri.UnescapeDataString(parts[1]));
	}

	[Fact]
	public void MailerNeedsAnAddressAndAddsTheGmailDomain()
	{
		Boot();
		var contact = ContactForm();
		var gmail = Get<UIInput>(contact, "gmailInput");
		var errorLabel = Get<UILabel>(contact, "errorLabel");
		Assert.False(errorLabel.gameObject.activeSelf);

		// Nothing typed (the label shows the example), or only a domain: an error, no mail.
		contact.OpenMailer();
		// With nothing typed, OpenMailer shows the error label and hides the description instead
		// of opening a mail.
		Assert.True(errorLabel.gameObject.activeSelf);
		Assert.False(Get<UILabel>(contact, "desLabel").gameObject.activeSelf);
		gmail.value = "@gmail.com";
		contact.OpenMailer();
		// "@gmail.com" has no name before the domain and is rejected too, so neither call opened a
		// URL.
		Assert.Empty(EngineHost.OpenedUrls);

		// A bare name gets the domain.
		gmail.value = "hanako";
		// "hanako" has no "@", so the domain is appended. The expected line is escaped with
		// Uri.EscapeDataString, so the mailer must encode it the same way.
		contact.OpenMailer();
		Assert.Contains(Uri.EscapeDataString("Gmail    : hanako@gmail.com\n"), Assert.Single(EngineHost.OpenedUrls));
	}

	#endregion

	#region Naming

	/// <summary>The name window with its input (which refuses some characters), the label that shows what is typed, and the suggestion button.</summary>
	static NameInputWindow NameWindow(out UILabel shown, bool catName = false, GuildManager guild = null)
	{
		// catName sets catNameFlag. A guild sets the private guildNameFlag and guildManager
		// fields. The InputName mirror copies from the input's label to `shown`. The random button
		// starts inactive, so the tests can see whether opening the window turns it on.
		var go = Inactive("NameInputWindow");
		var naming = go.AddComponent<NameInputWindow>();
		naming.catNameFlag = catName;
		naming.inputName = Add<UIInput>(go, "Input");
		naming.inputName.label = Add<UILabel>(naming.inputName.gameObject, "Label");
		naming.inputName.gameObject.AddComponent<UIInputCheckIllegal>();
		naming.window = Add<MessageWindow>(go, "Window");
		naming.titleText = Add<UILabel>(go, "Title");
		naming.nameRandomButtom = new GameObject("RandomButton");
		naming.nameRandomButtom.transform.parent = go.transform;
		naming.nameRandomButtom.SetActive(false);
		if (guild != null)
		{
			Set(naming, "guildNameFlag", true);
			Set(naming, "guildManager", guild);
		}
		var mirror = Add<InputName>(go, "Shown");
		mirror.uiLabel = naming.inputName.label;
		shown = mirror.textMesh = Add<UILabel>(mirror.gameObject, "Text");
		go.SetActive(true);
		EngineHost.RunFrames(1);
		return naming;
	}

	/// <summary>Typing: NGUI sets the value and calls the input's change handler with UIInput.current set.</summary>
	static void Type(NameInputWindow naming, string text)
	{
		// UIInput.current is set only around the CheckIllegal call and is cleared afterwards, so
		// later code does not see a stale current input.
		naming.inputName.value = text;
		UIInput.current = naming.inputName;
		naming.inputName.GetComponent<UIInputCheckIllegal>().CheckIllegal();
		UIInput.current = null;
	}

	[Fact]
	public void RenameIsSavedAndSentToTheServer()
	{
		Boot();
		SaveData.instance.data.userName = "Piyo";
		UILabel shown;
		var naming = NameWindow(out shown);
		// Open puts the saved user name into the input and uses localized text "473" as the title.
		naming.Open();
		Assert.True(naming.window.openFlag);
		Assert.Equal("Piyo", naming.inputName.value);
		Assert.Equal(LocalizationCustom.Get("473"), naming.titleText.text);

		Type(naming, "Hana&_chan");
		EngineHost.RunFrames(1);
		// "&" and "_" are stripped from the typed name. The mirror label shows the result only
		// after the frame just run.
		Assert.Equal("Hanachan", shown.text);
		naming.SendMessage("SaveUserName");
		Assert.False(naming.window.openFlag);
		// The request is sent asynchronously, so frames are run until the server records the
		// route, giving up after 600 frames.
		Assert.True(EngineHost.RunUntil(() => server.Requests.Any(r => r.Route == "user/updateUserStatus"), 600));
		Assert.Equal("Hanachan", server.Requests.Single(r => r.Route == "user/updateUserStatus").Form["user_name"]);

		Restart();
		// Restart is followed by the same data path, so the assertion below reads the name from
		// the saved file, not from memory.
		EngineHost.PersistentDataPath = dataPath;
		Boot();
		Assert.Equal("Hanachan", SaveData.instance.data.userName);
	}

	[Fact]
	public void FirstRunPromptAsksInTheCageUntilANameIsChosen()
	{
		Boot();
		UILabel shown;
		// Outside the Cage scene the window stays closed on startup.
		Assert.False(NameWindow(out shown).window.openFlag);

		EngineHost.LoadScene("Cage");
		var naming = NameWindow(out shown);
		Assert.True(naming.window.openFlag);
		Assert.True(naming.nameRandomButtom.activeSelf);
		// An empty name is not taken.
		naming.SendMessage("SaveUserName");
		// A save with an empty name is ignored, and the window stays open.
		Assert.True(naming.window.openFlag);

		// A suggestion: one of the first words and one of the second.
		UnityEngine.Random.InitState(7);
		// Reseeding with 7 before both draws makes the test's two Range(0, 10) values equal
		// naming.Random()'s picks. This holds only if Random draws the first word and then the
		// second with those bounds.
		int first = UnityEngine.Random.Range(0, 10), second = UnityEngine.Random.Range(0, 10);
		UnityEngine.Random.InitState(7);
		naming.Random();
		string name = Get<string[]>(naming, "nameList_jp")[first] + Get<string[]>(naming, "name2List_jp")[second];
		Assert.Equal(name, naming.inputName.value);
		naming.SendMessage("SaveUserName");
		Assert.False(naming.window.openFlag);
		Assert.Equal(name, SaveData.instance.data.userName);
		// Saving sets the AlreadyNameInputFlag pref to 1, which is why the next Cage load below
		// does not open the prompt.
		Assert.Equal(1, PlayerPrefs.GetInt("AlreadyNameInputFlag"));

		EngineHost.LoadScene("Cage");
		Assert.False(NameWindow(out shown).window.openFlag);
	}

	[Fact]
	public void BirdAndGuildNamesGoWhereTheyBelong()
	{
		Boot();
		SaveData.instance.data.userName = "Piyo";
		var access = SaveData.instance.oRMAccess;
		access.InsertDataItem(ORMAccess.CategoryType.Cat, 1, 0, 0, 7, 0, 0, 0, 0, 0, 0, 0, ORMAccess.UseFlagType.Get);

		// A bird's name is kept on its row.
		UILabel shown;
		// The row inserted above is the one GetDataItem(Cat, 1, 7) returns. OpenCatName is given
		// the same 1 and 7, and the name is written to that row.
		var naming = NameWindow(out shown, catName: true);
		naming.OpenCatName("", 1, 7);
		Assert.Equal(LocalizationCustom.Get("477"), naming.titleText.text);
		Type(naming, "Pii");
		naming.SendMessage("SaveUserName");
		Assert.Equal("Pii", access.GetDataItem(ORMAccess.CategoryType.Cat, 1, 7).name);

		// A guild's name creates the guild on the server.
		var guild = new GameObject("Guild").AddComponent<GuildManager>();
		// With guildNameFlag set, saving creates a guild on the server. Frames run until guildId
		// becomes non-zero, and the server store holds the guild under that id.
		naming = NameWindow(out shown, guild: guild);
		naming.OpenGuildName();
		Type(naming, "Birds");
		naming.SendMessage("SaveUserName");
		Assert.True(EngineHost.RunUntil(() => guild.guildId != 0, 600));
		Assert.Equal("Birds", server.Store.Guilds[guild.guildId].Name);

		// Neither the bird name nor the guild name touches the user name, and neither sends
		// updateUserStatus.
		Assert.Equal("Piyo", SaveData.instance.data.userName);
		Assert.DoesNotContain(server.Requests, r => r.Route == "user/updateUserStatus");
	}

	#endregion

	#region Notice

	/// <summary>The title's notice: its window, labels and the buttons beside it.</summary>
	static InformationManager Notice()
	{
		// The notice button starts inactive and no frame is run here, so each test's RunUntil
		// drives the request and the reply.
		var go = Inactive("Information");
		var info = go.AddComponent<InformationManager>();
		info.title = Add<UILabel>(go, "Title");
		info.message = Add<UILabel>(go, "Message");
		info.window = Add<MessageWindow>(go, "Window");
		info.button = new GameObject("InfoButton");
		info.button.transform.parent = go.transform;
		info.button.SetActive(false);
		info.prButton = new GameObject("PrButton");
		info.prButton.transform.parent = go.transform;
		go.SetActive(true);
		return info;
	}

	[Fact]
	public void NoticeOpensByItselfOncePerVersion()
	{
		Boot();
		var info = Notice();
		Assert.True(EngineHost.RunUntil(() => info.button.activeSelf, 600));
		// The last request carries the app version as "app_ver".
		Assert.Equal("65", server.Requests.Last().Form["app_ver"]);
		Assert.Equal("お知らせ", info.title.text);
		Assert.Equal("いつも遊んでいただきありがとうございます。", info.message.text);
		Assert.True(info.window.openFlag);

		// The next launch keeps the button, without opening the notice.
		Restart();
		// On the second launch the notice for this version counts as seen: the button returns, but
		// even one extra frame does not open the window.
		EngineHost.PersistentDataPath = dataPath;
		Boot();
		info = Notice();
		Assert.True(EngineHost.RunUntil(() => info.button.activeSelf, 600));
		EngineHost.RunFrames(1);
		Assert.False(info.window.openFlag);
	}

	[Fact]
	public void NoticeOpenedDialogPutsItOffAndNoNoticeHidesTheButton()
	{
		// Another dialog is open: not this launch, but the next.
		Boot();
		// With the review window already open, the notice is put off. After the restart it opens,
		// so the deferral was kept in the save.
		MainManager.instance.reviewWindow.Open();
		var info = Notice();
		Assert.True(EngineHost.RunUntil(() => info.button.activeSelf, 600));
		EngineHost.RunFrames(1);
		Assert.False(info.window.openFlag);
		Restart();
		EngineHost.PersistentDataPath = dataPath;
		Boot();
		info = Notice();
		Assert.True(EngineHost.RunUntil(() => info.window.openFlag, 600));

		// No notice on the server: the button hides and the PR button takes its place.
		server.Data["notices"][0]["status"] = false;
		// The notice's status is turned off on the server. The button is shown by hand so that its
		// hiding can be observed. The PR button is then moved to (-190, -280, 0).
		info = Notice();
		info.button.SetActive(true);
		Assert.True(EngineHost.RunUntil(() => !info.button.activeSelf, 600));
		Assert.Equal(new Vector3(-190, -280, 0), info.prButton.transform.localPosition);

		// No answer: the button hides, the PR button stays.
		var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		// Port 0 lets the system pick a free port, and the listener is stopped at once, so
		// connections there are refused. Setting GameServer sends every WWW request to that port,
		// and the fetch ends in an error.
		closed.Start();
		EngineHost.GameServer = "http://127.0.0.1:" + ((System.Net.IPEndPoint)closed.LocalEndpoint).Port;
		closed.Stop();
		info = Notice();
		info.button.SetActive(true);
		Assert.True(EngineHost.RunUntil(() => !info.button.activeSelf, 600));
		// On a failed fetch the button hides, but the new PR button is left at the origin.
		Assert.Equal(Vector3.zero, info.prButton.transform.localPosition);
	}

	#endregion
}
