using System.Collections;
using UnityEngine;
using Xunit;

public class ScenarioTests
{
	private const string Header = "scenario/daisy/sc01/header.json";

	// A fresh player with the global config (AES key) that CFileManager's files use.
	private static void Setup()
	{
		GameHost.Setup(true);
		Scenes.Build("GlobalConfig");
	}

	private static CAdventureSaveLoadManager.stSaveDataFormat Story(int index)
	{
		CAdventureSaveLoadManager.stSaveDataFormat data = new CAdventureSaveLoadManager.stSaveDataFormat();
		data.alloc();
		data.character_key = "chr01";
		data.scenario_key = "sc01";
		data.target_key = "story.chr01.1";
		data.index = index;
		data.command_text = "one<br>two\n\n\n";
		data.command_bg.Add("BG(name=bg,filename=bg01,time=500)");
		data.history_text.Add("one\ntwo");
		return data;
	}

	[Fact]
	public void SaveSlotsLoadCheckAndDelete()
	{
		Setup();
		CAdventureSaveLoadManager.stSaveDataFormat data = Story(7);
		CAdventureSaveLoadManager.save(ref data, null);

		Hashtable ht = CAdventureSaveLoadManager.load("BACKUP", false);
		Assert.Equal(7, ht["INDEX"]);
		Assert.Equal("story.chr01.1", ht["TARGET_KEY"]);
		Assert.Equal("sc01", ht["SCENARIO_KEY"]);
		Assert.Equal("chr01", ht["CHARACTER_KEY"]);
		Assert.Equal("one<br>two\n\n\n", ht["TEXT"]);
		Assert.Equal(new ArrayList { "BG(name=bg,filename=bg01,time=500)" }, ht["COMMAND_BG"]);
		Assert.Equal(new ArrayList { "one\ntwo" }, ht["HISTORY_TEXT"]);
		Assert.Null(CAdventureSaveLoadManager.load("chr01", false));

		// the resume at boot looks at BACKUP; a story start at the character's slot (BACKUP without one) for that scenario
		Assert.True(CAdventureSaveLoadManager.checkSavedata());
		Assert.True(CAdventureSaveLoadManager.checkSavedata(null, "sc01"));
		Assert.False(CAdventureSaveLoadManager.checkSavedata(null, "sc02"));
		Assert.False(CAdventureSaveLoadManager.checkSavedata("chr01", "sc01"));

		// Stop: the character's slot is written and BACKUP deleted
		data.index = 3;
		CAdventureSaveLoadManager.save(ref data, "chr01");
		CAdventureSaveLoadManager.deleteSaveData(null);
		Assert.False(CAdventureSaveLoadManager.checkSavedata());
		Assert.True(CAdventureSaveLoadManager.checkSavedata("chr01", "sc01"));
		Assert.Equal(3, CAdventureSaveLoadManager.load("chr01", false)["INDEX"]);

		CAdventureSaveLoadManager.save(ref data, null);
		CAdventureSaveLoadManager.DeleteAllSaveData();
		Assert.Null(CAdventureSaveLoadManager.load("BACKUP", false));
		Assert.Null(CAdventureSaveLoadManager.load("chr01", false));
	}

	[Fact]
	public void RevisionCheckComparesTheSavedSubRevisionWithTheHeader()
	{
		Setup();
		CFileManager.Save(Header, "{\"sub_revision\":2}");
		int sub = 0;
		Assert.True(CAdventureSaveLoadManager.GetSubrevision(Header, ref sub));
		Assert.Equal(2, sub);

		CAdventureSaveLoadManager.stSaveDataFormat data = Story(5);
		data.sub_revision = sub;
		CAdventureSaveLoadManager.save(ref data, "chr01");
		Assert.True(CAdventureSaveLoadManager.IsRevisionCheck(Header, "chr01"));
		Assert.False(CAdventureSaveLoadManager.IsRevisionCheck(Header, "BACKUP"));

		CFileManager.Save(Header, "{\"sub_revision\":3}");
		Assert.False(CAdventureSaveLoadManager.IsRevisionCheck(Header, "chr01"));
	}

	private const string Script = "【マキ】:maki\nおかえり、ただいま。\n\nふたつめ\n\n*:END\n";

	[Fact]
	public void ResumeAtBootPlaysTheInterruptedStory()
	{
		// a story left at its second message (the BACKUP slot, written at each message)
		Setup();
		CFileManager.Save("scenario/daisy/sc01/script.txt", Script);
		CAdventureSaveLoadManager.stSaveDataFormat data = Story(4);
		data.command_text = "ふたつめ";
		CAdventureSaveLoadManager.save(ref data, null);

		HostRun run = HostRun.Start("until ResumeConfirm\nwait 5\npopup 0\nuntil Adventure\nwait 40", false);
		Assert.True(run.Has("[popup] storylord / 前回の続きから再開しますか？"), run.ToString());
		Assert.True(run.Index("[label] Text \"ふたつめ") > run.Index("[scene] Adventure"), run.ToString());
	}

	[Fact]
	public void GoToAnotherFilePlaysItFromItsFirstLine()
	{
		// the resumed story goes on in another file, which plays from its first line in the one update loop
		Setup();
		CFileManager.Save("scenario/daisy/sc01/script.txt", "*:GO_TO(filename=daisy/sc01/next)\n*:END\n");
		CFileManager.Save("scenario/daisy/sc01/next.txt", Script);
		CAdventureSaveLoadManager.stSaveDataFormat data = Story(0);
		CAdventureSaveLoadManager.save(ref data, null);

		HostRun run = HostRun.Start("until ResumeConfirm\nwait 5\npopup 0\nuntil Adventure\nwait 40\ntap\nwait 5\ntap\nwait 40", false);
		Assert.True(run.Index("[label] Name \"マキ\"") > run.Index("scenario/daisy/sc01/next.txt"), run.ToString());
		Assert.True(run.Has("[label] Text \"ふたつめ"), run.ToString());
	}
}
