using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

// The game's small system classes, through the game's own code that uses them.
public class SystemTests
{
	private static void Start(params string[] scenes)
	{
		GameHost.Setup(true);
		Engine.Output = null;
		foreach (string scene in scenes) Scenes.Build(scene);
	}

	[Fact]
	public void OptionsAreSavedAtOnceAndDefaultWhenUnsaved()
	{
		Start("GlobalConfig");
		COption.LoadSetting();
		Assert.Equal(100, COption.GetBGMVol());
		Assert.Equal(50, COption.GetMesSpd());
		Assert.True(COption.GetVibration());

		COption.SetSEVol(40);
		COption.SetVibration(false);
		COption.LoadSetting();

		Assert.Equal(40, CSaveLoadManager.LoadInt("se_volume"));
		Assert.Equal(40, COption.GetSEVol());
		Assert.False(COption.GetVibration());
		Assert.Equal(100, COption.GetVoiceVol());
	}

	[Fact]
	public void SavedFilesAreEncryptedAndReadBack()
	{
		Start("GlobalConfig");
		byte[] data = Encoding.UTF8.GetBytes("{\"first_name\":\"Hana\"}");
		CFileManager.Save("player.name/header.json", data);

		string path = CFileManager.GetPath("player.name/header.json");
		byte[] raw = File.ReadAllBytes(path);
		Assert.DoesNotContain("Hana", Encoding.UTF8.GetString(raw));
		Assert.Equal(data, CFileManager.Load("player.name/header.json"));

		string copy = Crypto.DecFileCreate(path, ".json");
		Assert.EndsWith("_d.json", copy);
		Assert.Equal(data, File.ReadAllBytes(copy));
	}

	[Fact]
	public void NeverSleepIsReleasedAfterTheConfiguredTime()
	{
		Start("GlobalConfig", "SceneManager");
		CScreen.SetNeverSleep();
		CScreen.EndNeverSleep();
		int frames = (int)(CGlobalConfig.SleepEndTime / Time.FixedFrameTime);
		for (int i = 0; i < frames - 2; i++) Engine.Frame();
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		for (int i = 0; i < 4; i++) Engine.Frame();
		Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
	}
}
