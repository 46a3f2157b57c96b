using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The start of the game, run by the host against the server stand-in: first start, terms and registration, opening,
// downloads, title, naming, second start and take-over.
public class StartJobsTests
{
	// A new phone up to the terms page, whose page then sends a command.
	private const string Terms = "until Rule 300\nwait 20\npage ";
	// A phone with a player: the opening (skipped by a tap), then the title.
	private const string ToTitle = "until OPMovie 600\nwait 20\ntap\nuntil Title 900\nwait 30\n";
	// A new phone registered on the terms page, stopped as the opening begins.
	private const string Registered = Terms + "sceneChange(opening_movie)\nuntil OPMovie 600\nquit";

	private static HostRun Run(string script, bool fresh = true)
	{
		HostRun run = HostRun.Start(script, fresh);
		Assert.True(run.ExitCode == 0, run.ToString());
		return run;
	}

	private static void InOrder(HostRun run, params string[] lines)
	{
		int at = -1;
		foreach (string line in lines)
		{
			int next = run.Lines.FindIndex(at + 1, l => l.Contains(line));
			Assert.True(next > at, "no \"" + line + "\" after line " + at + ":\n" + run);
			at = next;
		}
	}

	// The game's own files of the phone the host uses (CFileManager, with the global config's key); fresh: a new phone.
	private static void OpenPhone(bool fresh = false)
	{
		GameHost.Setup(fresh);
		Scenes.Build("GlobalConfig");
	}

	[Fact]
	public void FirstStartLoadsTheManagersAppliesTheOptionsAndShowsTheTerms()
	{
		OpenPhone(true);
		COption.SetBGMVol(40);
		HostRun run = Run("until Rule 300", false);
		InOrder(run, "[scene] Init", "+ SceneManager", "+ FadeAnime", "+ SoundManager", "+ MovieManager", "+ CommonMenu", "+ GlobalConfig",
			"[audio] play bgm_main volume 0.40 loop", "[scene] Rule");
	}

	[Fact]
	public void TheTermsPageCommandRegistersThePhoneThenTheOpening()
	{
		HostRun run = Run(Registered);
		InOrder(run, "/agreement?tid=", "[webview] page sceneChange(opening_movie)",
			"[api] POST regist", "[api] POST methods/init_game", "[scene] Loading", "[scene] OPMovie");

		OpenPhone();
		Assert.True(CSaveLoadManager.LoadInt("pid", false) > 0);
		Assert.Contains("\"progress_status\":0", CFileManager.LoadObject("player.play_status/header.json", false));
	}

	[Fact]
	public void PendingDownloadsGoThroughLoadingThenATapSkipsTheOpening()
	{
		// The first start stops as Loading begins: the downloads init_game listed are still pending at the next start.
		Assert.DoesNotContain(Run(Terms + "sceneChange(opening_movie)\nuntil Loading 600\nquit").Lines, l => l.StartsWith("[download]"));
		HostRun run = Run(ToTitle, false);
		InOrder(run, "CheckFirstBoot pid : ", "[scene] Loading", "[download] res/game_detail.daisy/header.json", "[scene] OPMovie",
			"[movie] fullscreen OP.mp4", "[host] > tap", "[movie] skipped OP.mp4", "[scene] Title");
	}

	[Fact]
	public void DownloadsAreUnpackedAndStoredEncryptedUnderHashedNames()
	{
		HostRun run = Run(Registered);
		InOrder(run, "[scene] Loading", "[texture] m_Num0Texture num1", "[download] res/loading.loading001.zip", "[scene] OPMovie");
		Assert.DoesNotContain(run.Lines, l => l.StartsWith("[popup]"));

		OpenPhone();
		string header = CFileManager.GetPath("loading/loading001/header.json");
		Assert.Matches("/-?[0-9]+/-?[0-9]+/-?[0-9]+\\.json$", header);
		Assert.DoesNotContain("IMG_SYS_DOWNLOAD", File.ReadAllText(header));
		Assert.Equal("download.png", CFileManager.LoadJson("loading/loading001/header.json", false)["IMG_SYS_DOWNLOAD"]);
		Assert.True(File.Exists(CFileManager.GetPath("loading/loading001/tips.png")));
		// the revision list knows what is stored
		Assert.True(CDownloadList.ResourceRevisionDataLoad());
		Assert.Equal(CDownloadList.eRVER_DATA_STATE.NOSTATE, CDownloadList.ResourceRevisionCheck("loading.loading001", 1, "loading"));
	}

	[Fact]
	public void TitleRestoresALostPlayerWithoutDownloadingAgainThenPlaysThePrologue()
	{
		Run(Registered);
		// The phone has its pid and resources, and has lost the player's objects.
		OpenPhone();
		File.Delete(CFileManager.GetPath("player.play_status/header.json", CFileManager.TYPE_PATH.TYPE_OBJECT));
		HostRun run = Run(ToTitle + "tap\nwait 30\nuntil Title 300\nwait 30\ntap\nuntil Adventure 300", false);
		InOrder(run, "[api] POST methods/restore_all_data", "[api] POST methods/init_game", "[scene] Title",
			"[log] progress_status: 0", "target_key : prologescenario.A.daisy", "[api] POST methods/play_scenario", "[scene] Adventure");
		Assert.DoesNotContain(run.Lines, l => l.StartsWith("[download]") || l == "[scene] Loading");
	}

	// The naming page, reached from the terms page: the page asks for the name in the keyboard.
	private const string Naming = Terms + "webScene(NONE,名前入力,/new_name,NONE)\nuntil NewName 600\nwait 20\n";

	[Fact]
	public void TheTypedNameGoesToTheServerThenThePrologueB()
	{
		HostRun run = Run(Naming + "page inputform(Default,0,0,first_name,/new_name?first_name=&second_name=)\ntype Hana\nwait 30\n" +
			"page executionAPI(methods/init_player,first_name:Hana,second_name:Sato)\nuntil Adventure 300");
		InOrder(run, "[keyboard] open Default", "[keyboard] done \"Hana\"", "[scene] NewName", "/new_name?first_name=Hana&",
			"[api] POST methods/init_player", "target_key : prologescenario.B.daisy", "[scene] Adventure");
	}

	[Fact]
	public void ARefusedNameShowsItsErrorThenTheNextNameReachesThePrologueB()
	{
		HostRun run = Run(Naming + "page executionAPI(methods/init_player,first_name:Hanahanahana,second_name:Sato)\nwait 30\npopup 0\nwait 10\n" +
			"page executionAPI(methods/init_player,first_name:Hana,second_name:Sato)\nuntil Adventure 300");
		InOrder(run, "[api] POST methods/init_player", "[popup] notice / 名前は1文字以上8文字以内で入力してください。", "[popup] press 0",
			"[api] POST methods/init_player", "target_key : prologescenario.B.daisy", "[scene] Adventure");
	}

	[Fact]
	public void ALaterStartShowsTheWallet()
	{
		Run(Registered);
		InOrder(Run(ToTitle + "tap\nwait 30", false), "[api] POST methods/get_productid_list", "[sprite] Coin2 5");
	}

	[Fact]
	public void SecondStartOffersTheInterruptedStoryElseTheOpening()
	{
		// The first start stops as the prologue begins.
		Run(Terms + "sceneChange(opening_movie)\n" + ToTitle + "tap\nuntil Adventure 300\nquit");
		HostRun run = Run("until ResumeConfirm 300\nwait 5\npopup 1\nuntil Title 300", false);
		InOrder(run, "CheckFirstBoot pid : ", "[scene] ResumeConfirm", "[popup] storylord / 前回の続きから再開しますか？", "[popup] press 1 no", "[scene] Title");
		InOrder(Run("until OPMovie 300", false), "CheckFirstBoot pid : ", "[scene] OPMovie");
	}

	// Phone A names its player on the name page, looks at the terms, and makes a take-over key.
	private static void MakeTakeOverKey()
	{
		Run(Terms + "webScene(NONE,名前設定,/set_name,NONE)\nuntil UserNameSetting 600\nwait 20\n" +
			"page executionAPI(methods/set_player_name,first_name:Hana,second_name:Sato)\nwait 10\n" +
			"page webScene(NONE,利用規約,/agreement,NONE)\nuntil UserPolicy 300\nwait 20\n" +
			"page webScene(NONE,引き継ぎ,/takeover_top,NONE)\nuntil TakeOver 300\nwait 20\n" +
			"page executionAPI(methods/create_takeover_key)\nwait 10\n" +
			"page webScene(NONE,引き継ぎID,/takeover_show,NONE)\nuntil TakeOverShow 300\nwait 20");
	}

	[Fact]
	public void ATakeOverKeyMovesThePlayerToAnotherPhone()
	{
		MakeTakeOverKey();
		HostRun a = Run(ToTitle + "tap\nuntil LocalTakeOver 300\nwait 30\npress Mail", false);
		string key = Regex.Match(a.ToString(), "\\[label\\] m_UILabel \"([0-9a-f]+)\"").Groups[1].Value;
		Assert.True(key.Length > 0, a.ToString());
		Assert.True(a.Has("[browser] mailto:?subject=&body=" + key), a.ToString());
		int pid = int.Parse(Regex.Match(a.ToString(), "CheckFirstBoot pid : ([0-9]+)").Groups[1].Value);

		// Phone B: a new phone enters the key on the take-over page, then gets the player at the title.
		Directory.Move(GameHost.DataFolder, GameHost.DataFolder + ".a");
		HostRun b = Run("device standin-device-0002\n" + Terms + "webScene(NONE,引き継ぎ,/takeover_input,NONE)\nuntil TakeOverInput 600\nwait 20\n" +
			"page inputform(Default,0,0,takeover_key,/takeover_input?takeover_key=)\ntype " + key + "\nwait 30\n" +
			"page executionAPI(methods/execute_takeover,takeover_key:" + key + ")\nwait 10\npage sceneChange(title)\nuntil Title 300\nwait 30\n" +
			"tap\nuntil Adventure 300");
		InOrder(b, "[api] POST regist", "/takeover_input?takeover_key=" + key, "[api] POST methods/execute_takeover", "[scene] Title",
			"[log] progress_status: 1", "target_key : prologescenario.B.daisy");
		OpenPhone();
		Assert.Equal(pid, CSaveLoadManager.LoadInt("pid", false));

		// Phone A no longer plays it.
		Directory.Delete(GameHost.DataFolder, true);
		Directory.Move(GameHost.DataFolder + ".a", GameHost.DataFolder);
		InOrder(Run(ToTitle + "tap\nwait 30", false), "[api] POST methods/get_productid_list", "[popup] notice / このアカウントは引き継ぎが行われました。");
	}

	[Fact]
	public void ACancelledTakeOverLeavesThePlayerOnThisPhone()
	{
		MakeTakeOverKey();
		HostRun run = Run(ToTitle + "tap\nuntil LocalTakeOver 300\nwait 30\npress Cancel\nuntil Title 300\nwait 30\ntap\nwait 60", false);
		InOrder(run, "[log] player_status: 1", "[scene] LocalTakeOver", "[api] POST methods/cancel_takeover", "[scene] Title",
			"[log] player_status: 0", "target_key : prologescenario.B.daisy");
	}
}
