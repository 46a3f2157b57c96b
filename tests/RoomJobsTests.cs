// The room jobs as the host runs them against the server stand-in: the boyfriend select, his room, My Room's closet,
// the album, the reward animation, and the prototype Closet scene (which nothing loads: started directly).
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoomJobsTests
{
	// Registration on the Rule page; its command goes to the job's scene (through Loading, for the first downloads).
	const string Start = "until Rule 300\nwait 20\n";
	const string Gatya = Start + "page sceneChange(capsule,cap_001)\nuntil Gatya 600\nwait 30\n" +
		"page executionAPI(methods/buy_capsule,capsule_key:cap_001,capsule_index:1)\nwait 10\n";

	[Fact]
	public void BoyFriendTurnsBySwipeAndArrowsEntersHisRoomAndPlaysPrologueB()
	{
		HostRun run = HostRun.Start(Start + "page sceneChange(character_select,daisy)\nuntil BoyFriend 600\nwait 40\n" +
			"swipe 600 640 100 640\nwait 20\npress AroundLeft\nwait 20\npress AroundLeft\nwait 20\npress Room\nuntil Communication 300\nwait 40\n" +
			"press KARE\nuntil BoyFriend 300\nwait 40\npress Prologue\nuntil Adventure 300\n");
		Assert.True(run.ExitCode == 0, run.ToString());
		// Three turns from the first of two: the second's room. Each turn shows the next one's name.
		int swipe = run.Index("> swipe"), room = run.Index("[press] Room");
		Assert.Equal(3, run.Lines.Skip(swipe).Take(room - swipe).Count(l => l.StartsWith("[texture] m_NameTexture")));
		Assert.True(run.Index("[label] m_Label \"緑川 陸\"") > room);
		Assert.True(run.Index("[log] command playADV(daisy,null,scn_prologue_b,prologescenario.B.daisy)") > run.Index("[press] Prologue"));
	}

	[Fact]
	public void HisRoomDownloadsWhatChangedShowsTheLoveLevelAndATalkPlaysTheDaysMotion()
	{
		GameHost.Setup(true);
		string talk = Path.Combine(GameHost.Server.DataFolder, "resources/room_communication.daisy.chr_sora.TALK_1.1/header.json");
		DateTime time = File.GetLastWriteTimeUtc(talk);
		try
		{
			// The server's day is a day on from the phone's: a talk's hours are on the server's day.
			Assert.True(GameHost.Run(("clock 1470\n" + Start + "page sceneChange(character_room,daisy,chr_sora)\nuntil Loading 300").Split('\n')));
			// A talk of his changes on the server after the first downloads: entering his room fetches it.
			File.SetLastWriteTimeUtc(talk, DateTime.UtcNow.AddMinutes(2));
			Assert.True(GameHost.RunScript(new[] { "until Communication 600", "wait 120", "press TalkOpen", "wait 20", "press Talk1", "wait 10" }));
		}
		finally { File.SetLastWriteTimeUtc(talk, time); GameHost.Server.ClockOffset = TimeSpan.Zero; }

		Assert.True(Line("[download] res/room_communication.daisy.chr_sora.TALK_1.1/") > Line("[api] POST methods/enter_character_room"));
		// Love 0 of levels 100, 300, 600: level 1, 100 to the next.
		Assert.Equal("1", Number("LoveLevel"));
		Assert.Equal("100", Number("LoveExp"));
		// TALK_1 at level 1 holds a past season's entry and today's: the talk plays today's, voice and motion.
		int press = Line("[press] Talk1");
		Assert.True(Line("[log] # sound : vo_chr_sora_001 / motion : mtn_chr_sora_talk (1)") > press);
		Assert.True(Line("[live2d] motion start 45 frames") > press);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ATapOnHisFacePlaysTouchFace()
	{
		// His head area spans canvas 520..760 x 300..560: screen x = canvas x - 280, y from the bottom = 1280 - canvas y.
		HostRun run = HostRun.Start(Start + "page sceneChange(character_room,daisy,chr_sora)\nuntil Communication 900\nwait 120\ntap 360 850\nwait 10\n");
		Assert.True(run.ExitCode == 0, run.ToString());
		int face = run.Index("[log] HIT FACE");
		Assert.True(face > run.Index("> tap") && run.Index("[log] # sound : vo_chr_sora_001 / motion : mtn_chr_sora_talk") > face, run.ToString());
	}

	[Fact]
	public void MyRoomEquipsAndUnequipsClearsTheNewBadgeAndShowsTheClosetSize()
	{
		GameHost.Setup(true);
		Assert.True(GameHost.Run((Gatya + "press MYROOM\nuntil MyRoom 300\nwait 60\npage closetOpen()\nwait 30").Split('\n')));
		Assert.True(Active("TOPS/New"));
		Assert.Equal("1", Number("Possession"));
		Assert.Equal("20", Number("ClosetMax"));

		// The new blouse: equipped (the avatar image reloads, the category shows it), then taken off.
		Assert.True(GameHost.RunScript(new[] { "press TOPS", "wait 10" }));
		Assert.True(Active("avt_tops_001/New"));
		Assert.True(GameHost.RunScript(new[] { "press avt_tops_001/Icon", "wait 40" }));
		int equip = Line("[api] POST methods/equip_avator_item");
		Assert.True(Line("[webview] load " + GameHost.ServerUrl + "avatar_image") > equip);
		Assert.Equal("白いブラウス", GameObject.Find("TOPS/m_Label").GetComponent<UILabel>().text);
		Assert.True(GameHost.RunScript(new[] { "press avt_tops_001/Icon", "wait 40" }));
		Assert.Equal("", GameObject.Find("TOPS/m_Label").GetComponent<UILabel>().text);

		// A right swipe on the item list goes back to the categories and clears the badges seen.
		Assert.True(GameHost.RunScript(new[] { "swipe 100 640 400 640 4", "wait 20" }));
		Assert.True(Line("[api] POST methods/delete_avatar_batch") > equip);
		Assert.Equal(0, CObjectLoad.LoadJson("player.item/badge_flag.json", false)["avt_tops_001"]);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheAlbumSavesAStillAndASecondTapStopsTheVoice()
	{
		HostRun run = HostRun.Start(Start + "page sceneChange(character_select,daisy)\nuntil BoyFriend 600\nwait 40\npress Album\nuntil AlbumStill 300\nwait 30\n" +
			"page webScene(NONE,Still,/album_still_detail?album_still_key=stl_001,CHARACTER)\nuntil AlbumStillDetail 300\nwait 30\n" +
			"page executionAPI(methods/set_album_still_flag,game_key:daisy,character_key:chr_sora,album_still_key:stl_001)\nwait 10\n" +
			"page stillSave($SERVER/img/stl_001.png)\nwait 10\npopup 0\nwait 5\n" +
			"page webScene(NONE,Voice,/album_voice_list?type=voice&character_key=chr_sora,CHARACTER)\nuntil AlbumVoice 300\nwait 30\n" +
			"page playVoice(vo_chr_sora_album01)\nwait 5\npage playVoice(vo_chr_sora_album01)\nwait 5\npress KARE\nuntil BoyFriend 300\nwait 40\n");
		Assert.True(run.ExitCode == 0, run.ToString());
		Assert.True(run.Has("albumstill?type=story&character_key=chr_sora&"));
		Assert.True(run.Has("[popup] stillsave / スチルを保存しました。"));
		Assert.True(File.Exists(GameHost.DataFolder + "/album/stl_001.png"));
		// The first tap plays the voice, the second stops it.
		int first = run.Index("[webview] page playVoice"), second = run.Lines.FindLastIndex(l => l.Contains("[webview] page playVoice"));
		Assert.StartsWith("[audio] play", run.Lines[run.Lines.FindIndex(first, l => l.StartsWith("[audio] "))]);
		Assert.StartsWith("[audio] stop", run.Lines[run.Lines.FindIndex(second, l => l.StartsWith("[audio] "))]);
		// Back at the boyfriend select, his album badge counts the still.
		Assert.True(run.Lines.FindLastIndex(l => l == "[label] m_Label \"1\"") > run.Lines.FindLastIndex(l => l == "[scene] BoyFriend"));
	}

	[Fact]
	public void ARewardAnimationPlaysThenGoesBackOrRunsItsCommand()
	{
		const string play = "page playCompoundAnimation(anm_get_item,{0},{{\"eff_heart\",\"3\",\"avt_tops_001\"}})\nuntil AnimetionRoom 300\n";
		HostRun run = HostRun.Start(Gatya + string.Format(play, "null") + "until Gatya 400\nwait 30\n" +
			string.Format(play, "sceneChange(character_select,daisy)") + "until BoyFriend 400\n");
		Assert.True(run.ExitCode == 0, run.ToString());
		// The item and the effect (sprites), the number, the movie and its sound, then back to the gacha.
		int room = run.Index("[scene] AnimetionRoom");
		foreach (string shown in new[] { "[texture] m_TextureItem", "[texture] m_TextureEffect", "[texture] Digit0" })
			Assert.True(run.Lines.FindIndex(room, l => l.StartsWith(shown)) > room, shown);
		int movie = run.Lines.FindIndex(room, l => l.StartsWith("[movie] play "));
		int sound = run.Lines.FindIndex(room, l => l.StartsWith("[audio] play ") && !l.Contains("se_ok"));
		Assert.True(movie > room && sound > movie && run.Lines.FindIndex(room, l => l.StartsWith("[movie] end ")) > sound, run.ToString());
		Assert.True(run.Lines.FindIndex(room, l => l == "[scene] Gatya") > run.Index("[log] # Command : null"));
		Assert.True(run.Lines.FindLastIndex(l => l == "[scene] BoyFriend") > run.Lines.FindLastIndex(l => l == "[scene] AnimetionRoom"));
	}

	[Fact]
	public void TheClosetPrototypeRandomisesItsStatusesAndListsACategorysItems()
	{
		GameHost.Setup(true);
		Application.LoadLevel("Closet");
		Assert.True(GameHost.RunScript(new[] { "wait 60", "key A", "wait 2", "press TOPS", "wait 20" }));
		Assert.True(Line("[texture] m_AvatarImage avator_image") >= 0);
		foreach (string status in new[] { "GURLEY", "ELEGANT", "SEXY", "ACTIVE" })
			Assert.Matches("^[0-9]+$", Number(status));
		Assert.Equal(2, ((CScrollNormal)typeof(CSceneCloset).GetField("m_Items").GetValue(GameObject.Find("SceneObject").GetComponent<CSceneCloset>())).GetList().Count(o => o.activeSelf));
		Assert.Empty(Engine.Errors);
	}

	static int Line(string start)
	{
		return Engine.Lines.FindLastIndex(l => l.StartsWith(start));
	}

	static bool Active(string path)
	{
		GameObject go = GameObject.Find(path);
		return go != null && go.activeInHierarchy;
	}

	// The number a CNumber shows: its active digits, the last first.
	static string Number(string name)
	{
		return string.Concat(GameObject.Find(name).GetComponentsInChildren<UIWidget>().Where(w => w.gameObject.activeSelf)
			.Select(w => w is UI2DSprite ? ((UI2DSprite)w).sprite2D.name : ((UISprite)w).spriteName).Reverse());
	}
}
