using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Playing a story: a new player goes from the Title through the prologue to chr_sora's story page and plays
// scn_sora_01 (stubs/GameServer/data/resources/scenario.daisy.scn_sora_01) as the host runs it.
public class StoryJobsTests
{
	private const string ToTitle = "until Rule 300\nwait 20\npage sceneChange(opening_movie)\nuntil OPMovie 600\nwait 200\nuntil Title 900\nwait 30\ntap\nuntil Adventure 300\n";
	// After the prologue: the name, prologue B, the tutorial's start avatar, My Page, chr_sora's story page.
	private const string ToStoryPage =
		"until NewName 600\nwait 30\npage executionAPI(methods/init_player,first_name:Hana,second_name:Yamada)\nuntil Adventure 300\nwait 40\npress Skip\nuntil TutorialWebViewRoom 900\nwait 30\n" +
		"page executionAPI(methods/select_start_avator,start_avator_key:avt_tops_001)\nwait 30\npage sceneChange(mypage)\n" +
		"until MyPage 300\nwait 60\npopup 0\nwait 60\npage sceneChange(character_story,daisy,chr_sora)\nuntil StoryMode 300\nwait 30\n";
	private const string Play = "page playScenario(scn_sora_01.chr_sora.daisy)\nuntil Adventure 300\nwait 60\n";
	// A message: a tap completes its typing, the next goes on.
	private const string Message = "tap\nwait 5\ntap\nwait 20\n";
	private const string Stop = "press Stop\nwait 5\npopup 0\nuntil StoryMode 300\nwait 30\n";

	private static HostRun Story(string script)
	{
		HostRun run = HostRun.Start(ToTitle + "wait 40\npress Skip\n" + ToStoryPage + script);
		Assert.True(run.ExitCode == 0, run.ToString());
		return run;
	}

	// The same in this process, for what only the test can do between steps.
	private static void StoryHere(string script)
	{
		GameHost.Setup(true);
		Engine.Output = null;
		Then(ToTitle + "wait 40\npress Skip\n" + ToStoryPage + script, true);
	}

	private static void Then(string script, bool start = false)
	{
		Assert.True(start ? GameHost.Run(script.Split('\n')) : GameHost.RunScript(script.Split('\n')), string.Join("\n", Engine.Lines));
	}

	private static int Line(List<string> lines, string text, int from = 0)
	{
		return lines.FindIndex(from, l => l.Contains(text));
	}

	private static int Last(List<string> lines, string line)
	{
		return lines.LastIndexOf(line);
	}

	[Fact]
	public void ThePrologueStartsFromTheTitleAndAStoryFromTheStoryPage()
	{
		HostRun run = HostRun.Start(ToTitle + "wait 60\n" + Message + "wait 40\n" + Message + ToStoryPage + Play);
		Assert.True(run.ExitCode == 0, run.ToString());
		int prologue = run.Index("[scene] Adventure");
		Assert.True(prologue > run.Index("[api] POST methods/play_scenario") && run.Index("[label] Text \"春。新しい毎日") > prologue, run.ToString());
		Assert.True(run.Index("[label] Name \"？？？\"") > prologue && run.Index("[api] POST methods/finish_scenario") > prologue, run.ToString());
		Assert.True(run.Index("[scene] NewName") > run.Index("[api] POST methods/finish_scenario"), run.ToString());

		int page = Last(run.Lines, "[scene] StoryMode");
		Assert.True(page > 0 && Line(run.Lines, "[api] POST methods/play_scenario", page) > page, run.ToString());
		Assert.True(Line(run.Lines, "[label] Text \"おかえり", Last(run.Lines, "[scene] Adventure")) > page, run.ToString());
	}

	[Fact]
	public void AStoryTheServerDoesNotHoldIsRefused()
	{
		HostRun run = HostRun.Start("until Rule 300\nwait 20\npage webScene(NONE,set_name,/set_name,NONE)\nuntil UserNameSetting 600\nwait 20\n" +
			"page playScenario(scn_none.chr_sora.daisy)\nwait 30\npopup 0\nuntil Title 300");
		Assert.True(run.Index("[popup] notice / ストーリーが見つかりません。") > run.Index("[api] POST methods/play_scenario") && !run.Has("[scene] Adventure"), run.ToString());
	}

	[Fact]
	public void TextTypesAtTheSpeedSettingATapCompletesItAndTheNextGoesOn()
	{
		StoryHere("page playScenario(scn_sora_01.chr_sora.daisy)\nuntil Adventure 300\nwait 45");
		List<string> lines = Engine.Lines;
		// speed 50: 5/60 s a character
		Assert.True(Line(lines, "[label] Text \"お\"") > 0 && Line(lines, "[label] Text \"おか\"") > 0, string.Join("\n", lines));
		Assert.Equal(-1, Line(lines, "[label] Text \"おかえり、Hana。今日は早かったね。"));
		Assert.True(Line(lines, "[label] Name \"ソラ\"") > 0);
		int tap = lines.Count;
		Then("tap");
		Assert.True(Line(lines, "[label] Text \"おかえり、Hana。今日は早かったね。\n\n\n\"", tap) > 0);
		// the setting at its fastest (as the text speed page sets it): the next message shows whole at once
		COption.SetMesSpd(100);
		int next = lines.Count;
		Then("tap\nwait 40");
		Assert.True(Line(lines, "[label] Name \"YamadaHana\"", next) > 0);
		Assert.True(Line(lines, "[label] Text \"ただいま、ソラくん。\n\n\n\"", next) > 0);
		Assert.Equal(-1, Line(lines, "[label] Text \"た\"", next));
	}

	[Fact]
	public void AChoiceJumpsToItsLabelNumbersBranchAndThePassAsksTheServer()
	{
		// skipped to the choice, which waits for the player
		HostRun run = Story(Play + "press Skip\nwait 60\npress _selectObject/1\nwait 20\n" + Message + Message + "wait 20");
		Assert.True(run.Index("[label] Text \"たまにはのんびりしよう。") > run.Index("[press] 1"), run.ToString());
		Assert.False(run.Has("[label] Text \"じゃあ"), run.ToString());
		// love 1: not equal to two (2), equal to 1
		Assert.True(run.Has("[label] Text \"家で映画を観ることにした。"), run.ToString());
		Assert.False(run.Has("[label] Text \"駅前"), run.ToString());
		// the choice is recorded as a pick; the pass after the branch asks the server
		int pick = run.Index("[api] POST methods/set_scenario_pass"), pass = run.Lines.FindLastIndex(l => l.Contains("[api] POST methods/set_scenario_pass"));
		Assert.True(pick > run.Index("[press] 1") && run.Index("[label] Text \"家で映画") > pick, run.ToString());
		Assert.True(pass > run.Index("[label] Text \"家で映画") && run.Index("[label] Text \"ケ") > pass, run.ToString());
	}

	[Fact]
	public void AutoGoesOnByItselfUntilATapTheBacklogHoldsTheStoryAndSkipRunsToTheEnd()
	{
		StoryHere("page playScenario(scn_sora_01.chr_sora.daisy)\nuntil Adventure 300\nwait 30\npress Auto");
		List<string> lines = Engine.Lines;
		UILabel text = GameObject.Find("Text").GetComponent<UILabel>();
		for (int i = 0; i < 300 && text.text != "ただいま、ソラくん。\n\n\n"; i++) Engine.Frame();
		Assert.True(Line(lines, "[label] Text \"おかえり、Hana。今日は早かったね。\n\n\n\"") > 0);
		Assert.Equal(-1, Line(lines, "[host] > tap", Last(lines, "[scene] Adventure")));
		// a tap stops auto: the message stays
		Then("tap\nwait 60");
		Assert.Equal("ただいま、ソラくん。\n\n\n", text.text);
		Assert.False(GameObject.Find("SceneObject").GetComponent<CScriptParser>().m_messageAuto);

		Then("tap\nwait 20\npress _selectObject/1\nwait 60\npress Rireki\nwait 2");
		Transform backlog = GameObject.Find("SceneObject/_panel_History").transform;
		Assert.Equal(0f, backlog.localPosition.x);
		List<string> texts = new List<string>();
		foreach (Transform t in backlog.Find("_parent")) texts.Add(t.GetComponent<UILabel>().text.TrimEnd('\n'));
		Assert.Equal(new[] { "ソラ", "おかえり、Hana。今日は早かったね。", "YamadaHana", "ただいま、ソラくん。", "家でゆっくりする", "ソラ", "たまにはのんびりしよう。" }, texts);
		Then("press HistoryClose\nwait 2");
		Assert.Equal(2000f, backlog.localPosition.x);

		int skip = lines.Count;
		Then("press Skip\nuntil StoryMode 300");
		Assert.True(Line(lines, "[api] POST methods/finish_scenario", skip) > Line(lines, "[label] Text \"ケーキ、買ってきたんだ", skip));
		Assert.Equal(-1, Line(lines, "[host] > tap", skip));
	}

	[Fact]
	public void AStoryQuitFromTheMenuResumesFromThePopupOfTheNextPlay()
	{
		HostRun run = Story(Play + Message + Stop + Play.Replace("until", "wait 20\npopup 0\nuntil"));
		Assert.True(run.Index("[popup] storyexit /") > run.Index("[label] Text \"た"), run.ToString());
		int again = run.Index("[popup] storylord / 前回の続きから再開しますか？ [resume|restart]");
		Assert.True(again > Last(run.Lines, "[scene] StoryMode"), run.ToString());
		// back at the second message
		int back = Last(run.Lines, "[scene] Adventure");
		Assert.True(back > again && Line(run.Lines, "[label] Text \"た", back) > 0 && Line(run.Lines, "[label] Text \"お", back) < 0, run.ToString());
	}

	[Fact]
	public void ARestartOrAChangedRevisionStartsTheStoryOver()
	{
		const string again = "page playScenario(scn_sora_01.chr_sora.daisy)\nwait 20\n";
		StoryHere(Play + Message + Stop + again);
		List<string> lines = Engine.Lines;
		int popup = Line(lines, "[popup] storylord / 前回の続きから再開しますか？");
		Then("popup 1\nuntil Adventure 300\nwait 60");
		Assert.True(Line(lines, "[label] Text \"お", popup) > 0 && Line(lines, "[label] Text \"た", popup) < 0);

		// a newer scenario downloaded since the stop
		Then(Message + Stop);
		CFileManager.Save("scenario/daisy/scn_sora_01/header.json", "{\"sub_revision\":2}");
		Then(again + "popup 0\nuntil Adventure 300\nwait 60");
		popup = Line(lines, "[popup] storylord / データの更新があり再開できません、話の最初から再生します。 [OK]", popup);
		Assert.True(popup > 0 && Line(lines, "[label] Text \"お", popup) > 0 && Line(lines, "[label] Text \"た", popup) < 0);
	}

	[Fact]
	public void TheEndSendsAlbumFlagsAndMailThenFinishesDeletesTheSaveAndReturns()
	{
		HostRun run = Story(Play + Message + Message + "press _selectObject/0\nwait 20\n" + Message + Message + Message + "until StoryMode 300");
		Assert.True(run.Index("[label] Text \"駅前のカフェで") > run.Index("STILL_Create:stl_sora_01"), run.ToString());
		int still = run.Index("[api] POST methods/set_album_still_flag"), voice = run.Index("[api] POST methods/set_album_voice_flag");
		int mail = run.Index("[api] POST methods/send_vmail"), finish = Line(run.Lines, "[api] POST methods/finish_scenario", mail);
		Assert.True(still > run.Index("[label] Text \"ケーキ") && voice > still && mail > voice && finish > mail, run.ToString());
		Assert.True(Last(run.Lines, "[scene] StoryMode") > finish, run.ToString());

		GameHost.Setup(false);
		Engine.Output = null;
		Scenes.Build("GlobalConfig");
		Assert.Null(CAdventureSaveLoadManager.load("BACKUP", false));
		Assert.Null(CAdventureSaveLoadManager.load("chr_sora", false));
	}
}
