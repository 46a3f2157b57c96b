// Settings, sound, movies, keyboard and the debug screens, run from the host: the volume and text-speed scenes reached
// from the terms page's commands, a downloaded story (scn_sora_sound: BGM, SE, voice and a movie), and the development
// scenes started directly ("start SCENE").
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingJobsTests
{
	// The terms page's command registers the player and downloads every resource first.
	const string FromTerms = "until Rule 300\nwait 20\npage ";
	const string Story = "playScenario(scn_sora_sound.chr_sora.daisy)\nuntil Adventure 600\n";

	static string Frames(int n) { return string.Concat(Enumerable.Repeat("wait 1\n", n)); }

	// The frame (count of "wait 1" steps before it) at which a line was printed.
	static int FrameOf(HostRun run, string text)
	{
		int i = run.Index(text);
		Assert.True(i >= 0, text + "\n" + run);
		return run.Lines.Take(i).Count(l => l == "[host] > wait 1");
	}

	static string[] DecryptedCopies() { return Directory.GetFiles(GameHost.DataFolder, "*_d.*", SearchOption.AllDirectories); }

	[Fact]
	public void VolumeSlidersChangeWhatPlaysAndTheNextStartAppliesThem()
	{
		HostRun run = HostRun.Start(FromTerms + "sceneChange(volume_setting)\nuntil VolumeSetting 600\nwait 20\n" +
			"press BGM/Test\nslide BGM/Slider 0.75\nslide SE/Slider 0.5\npress SE/Test\npress Voice/Test\nslide Voice/Slider 0.25\n" +
			"press Vibration/Panel\npress Vibration/Panel\n");
		Assert.True(run.ExitCode == 0, run.ToString());
		Assert.True(run.Index("[audio] volume bgm_main 0.25") > run.Index("[audio] play bgm_main volume 1.00 loop"), run.ToString());
		Assert.True(run.Has("[audio] play se_ok volume 0.50"), run.ToString());
		Assert.True(run.Index("[audio] volume voice_sample 0.75") > run.Index("[audio] play voice_sample volume 1.00"), run.ToString());
		// vibration was on: the first press turns it off, the second on again with a buzz
		Assert.Equal(1, run.Lines.Count(l => l == "[vibrate] on"));
		Assert.True(run.Index("[vibrate] on") > run.Lines.FindLastIndex(l => l == "[host] > press Vibration/Panel"), run.ToString());

		HostRun next = HostRun.Start("until Title 900\nwait 30\ntap\n", false);
		Assert.True(next.Has("[audio] play bgm_main volume 0.25 loop"), next.ToString());
		Assert.True(next.Index("[audio] play se_ok volume 0.50") > next.Index("[host] > tap"), next.ToString());
	}

	[Fact]
	public void TextSpeedIsSavedAndTheResumedStoryTypesAtIt()
	{
		// slowest speed (slider at the bottom), back to the terms, a story begun and left at its first message
		HostRun run = HostRun.Start(FromTerms + "sceneChange(message_speed_setting)\nuntil TextSpeedSetting 600\nwait 20\n" +
			"slide Speed/Slider 1\npress HeaderLeft\nuntil Rule 300\nwait 20\npage " + Story + "wait 60\n");
		Assert.True(run.ExitCode == 0, run.ToString());

		// the next start resumes it: 10/60 s a character is 5 frames at 30 frames a second (2 or 3 at the default speed)
		HostRun next = HostRun.Start("until ResumeConfirm 600\nwait 5\npopup 0\nuntil Adventure 300\n" + Frames(30), false);
		Assert.Equal(15, FrameOf(next, "[label] Text \"おはよう\"") - FrameOf(next, "[label] Text \"お\""));
	}

	// The story played to its end: three messages, two BGMs with fades, the door SE twice, a voice and a movie.
	static readonly Lazy<Tuple<HostRun, string[]>> s_story = new Lazy<Tuple<HostRun, string[]>>(() =>
	{
		HostRun run = HostRun.Start(FromTerms + Story + "wait 90\ntap\nwait 60\ntap\ntap\nwait 150\ntap\ntap\nwait 60\n");
		return Tuple.Create(run, DecryptedCopies());
	});

	[Fact]
	public void StorySoundsPlayFromDownloadedFilesWithFadesAndLeaveNoDecryptedCopies()
	{
		HostRun run = s_story.Value.Item1;
		Assert.True(run.ExitCode == 0, run.ToString());	// the same SE loaded again while its first copy is known
		// the BGM fades in from silence
		int bgm = run.Index("BGM = bgm_sora_day");
		int play = run.Lines.FindIndex(bgm, l => l.StartsWith("[audio] play ") && l.EndsWith("_d volume 0.00 loop"));
		Assert.True(play > bgm, run.ToString());
		Assert.True(run.Lines.FindIndex(play, l => l.StartsWith("[audio] volume ") && l.EndsWith(" 1.00")) > play, run.ToString());
		// the SE and the voice (decrypted copies of the downloaded files) play at once
		int voice = run.Index("VOICE = vo_chr_sora_001");
		Assert.Equal(2, run.Lines.Skip(voice).TakeWhile(l => l != "[host] > tap").Count(l => l.StartsWith("[audio] play ") && l.EndsWith("_d volume 1.00")));
		// the first BGM fades out and stops, then the second fades in; at the end that one fades out too
		int stop = run.Index("##SoundFadeOut:Stop!");
		Assert.True(stop > run.Index("BGM = bgm_sora_night") && run.Lines[stop + 1].EndsWith("_d volume 0.00 loop"), run.ToString());
		Assert.Equal(2, run.Lines.Count(l => l.EndsWith("##SoundFadeOut:Stop!")));
		Assert.True(run.Has("[api] POST methods/finish_scenario"), run.ToString());
		Assert.Empty(s_story.Value.Item2);
	}

	[Fact]
	public void StoryMoviePlaysFromTheDownloadedFileAndTheStoryGoesOnAtItsEnd()
	{
		HostRun run = s_story.Value.Item1;
		int play = run.Lines.FindIndex(l => l.StartsWith("[movie] play ") && l.EndsWith("_d.ogg"));
		Assert.True(play >= 0, run.ToString());
		int end = run.Index("[movie] end " + run.Lines[play].Substring("[movie] play ".Length));
		Assert.True(end > play, run.ToString());
		Assert.True(run.Index("[label] Text \"き\"") > end, run.ToString());
		Assert.Empty(s_story.Value.Item2);	// the decrypted movie is removed with the scene
	}

	[Fact]
	public void KeyboardEchoesTypedTextThroughTheWordFilter()
	{
		HostRun run = HostRun.Start("start Keyboard\nwait 20\ntype ばかって言わないで\nwait 2\n");
		Assert.True(run.Has("[label] Label \"※※って言わないで\""), run.ToString());

		// the regular-expression filter, when no word matches
		GameHost.Setup(true);
		string filtered;
		CFilterManager.Instance.LoadAll();
		Assert.True(CFilterManager.Instance.FilterAll("電話は09012345678まで", out filtered));
		Assert.Equal("電話は***********まで", filtered);
		Assert.False(CFilterManager.Instance.FilterAll("こんにちは", out filtered));
	}

	[Fact]
	public void ApiTestButtonsSendTheirApisAndShowTheAnswers()
	{
		HostRun run = HostRun.Start("start ApiTest\nwait 20\ngui REGIST\nwait 20\ngui INIT_PLAYER\nwait 20\ngui PLAY_SCENARIO\nwait 20\n");
		Assert.True(run.ExitCode == 0, run.ToString());
		Assert.True(run.Index("[api] POST methods/init_player") > run.Index("[api] POST regist"), run.ToString());
		// the test keys belong to another game: the server's answer is an error the game shows
		Assert.True(run.Index("[popup] notice / ストーリーが見つかりません。") > run.Index("[api] POST methods/play_scenario"), run.ToString());
	}

	[Fact]
	public void LogoGoesToTheTermsAndTheSceneSelectTakesTheBackKey()
	{
		HostRun logo = HostRun.Start("start Logo\nuntil Rule 200\n");
		Assert.True(logo.ExitCode == 0, logo.ToString());
		Assert.True(logo.Index("[scene] Rule") > logo.Index("[scene] + GlobalConfig"), logo.ToString());

		HostRun select = HostRun.Start("start DebugSceneSelect\nwait 20\nkey Escape\nwait 2\n");
		Assert.True(select.ExitCode == 0 && select.Has("scene DebugSceneSelect"), select.ToString());
	}

	[Fact]
	public void TestScenesShowTheWebViewFadeAndScroll()
	{
		HostRun web = HostRun.Start("start TestWebview\nwait 20\npage hello\n");
		Assert.True(web.Index("[webview] load ") < web.Index("[log] CallFromJS[hello]"), web.ToString());
		Assert.Contains("/mypage?_debug=0xF", web.Lines.First(l => l.StartsWith("[webview] load ")));

		HostRun fade = HostRun.Start("start FadeViewTest\nwait 320\n");
		Assert.True(fade.Index("[fade] in 5000") > fade.Index("[fade] out 5000"), fade.ToString());

		// key A adds ten items, laid out from the left of the horizontal list
		GameHost.Setup(true);
		Engine.Output = null;
		Assert.True(GameHost.Run(new[] { "start ScrollTest", "wait 2", "key A", "wait 1" }));
		CScrollNormal list = GameObject.Find("Scroll Nomal Horizon").GetComponent<CScrollNormal>();
		Assert.Equal(10, list.GetList().Count);
		Assert.Equal(new Vector3(-240 + 9 * 120, 0, 0), list.GetList()[9].transform.localPosition);
	}

	[Fact]
	public void TestScenesPlayLive2DAndAnAnimationFromDownloadedData()
	{
		HostRun download = HostRun.Start(FromTerms + "sceneChange(volume_setting)\nuntil VolumeSetting 600\n");
		Assert.True(download.ExitCode == 0, download.ToString());

		HostRun live2d = HostRun.Start("start Live2DTest\nwait 5\ngui first\nwait 20\ngui motion\nwait 20\ngui delete\nwait 2\n", false);
		Assert.True(live2d.ExitCode == 0, live2d.ToString());
		Assert.True(live2d.Index("[live2d] model loaded") > live2d.Index("[gui] button first"), live2d.ToString());
		Assert.True(live2d.Index("[live2d] motion start 5 frames") > live2d.Index("[gui] button motion"), live2d.ToString());
		Assert.True(live2d.Index("# DeleteLive2D : MOD_MAKI_A") > live2d.Index("[gui] button delete"), live2d.ToString());

		HostRun anim = HostRun.Start("start AnimationTest\nwait 30\n", false);
		Assert.True(anim.ExitCode == 0 && anim.Has("[log] AnimationData [stAnimationData] number 0 500"), anim.ToString());
	}
}
