using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's connection to its server: CWebApiUserData.ApiCall -> CWebApi -> the server stand-in -> ApiAnsCall -> Complete.
public class WebApiTests
{
	private sealed class Receiver : CWebApiUserDataDelegate, CDownloadDelegate
	{
		public readonly List<KeyValuePair<int, CWebApi.CSendData>> Calls = new List<KeyValuePair<int, CWebApi.CSendData>>();
		public bool Finished;
		public void Complete(int error_code, CWebApi.CSendData send_data, bool download_flag) { Calls.Add(new KeyValuePair<int, CWebApi.CSendData>(error_code, send_data)); }
		public void Advance(float progress) { }
		public void Complete(CDownloadPack pack) { }
		public void finish(int code) { Finished = true; }
	}

	// A fresh phone with the manager scenes CSceneInit loads, and a plain scene as the current one.
	private static Receiver Start()
	{
		GameHost.Setup(true);
		foreach (string scene in new[] { "SceneManager", "FadeAnime", "SoundManager", "MovieManager", "CommonMenu", "GlobalConfig" })
		{
			Application.LoadLevelAdditive(scene);
			Assert.True(GameHost.Step(1));
		}
		new GameObject("SceneObject").AddComponent<CSceneBase>();
		Assert.True(GameHost.Step(1));
		return new Receiver();
	}

	private static KeyValuePair<int, CWebApi.CSendData> Call(Receiver r, CWebApiUrl.eTYPE type, Hashtable table = null)
	{
		int before = r.Calls.Count;
		CWebApiUserData.Instance.ApiCall(r, type, table);
		for (int i = 0; i < 30 && r.Calls.Count == before; i++) Assert.True(GameHost.Step(1));
		Assert.Equal(before + 1, r.Calls.Count);
		return r.Calls[before];
	}

	// The downloads of the pending lists, as the Loading scene runs them; returns the files fetched.
	private static List<string> Download(Receiver r)
	{
		int from = Engine.Lines.Count;
		r.Finished = false;
		CDownloadManager.Instance.setDownloadDelegate = r;
		if (CDownloadManager.Instance.StartTmpDownload())
			for (int i = 0; i < 300 && !r.Finished; i++) Assert.True(GameHost.Step(1));
		CDownloadManager.Instance.DeleteTmpList();
		CDownloadManager.Instance.clear();
		return Engine.Lines.Skip(from).Where(l => l.StartsWith("[download] ")).ToList();
	}

	[Fact]
	public void RegistSavesThePidThatTheNextCallsCarry()
	{
		Receiver r = Start();

		Assert.Equal(CWebApi.WEBAPI_NO_ERROR, Call(r, CWebApiUrl.eTYPE.REGIST).Key);
		Assert.True(CSaveLoadManager.LoadInt("pid", false) > 0);
		Assert.Contains("[api] POST regist", Engine.Lines);

		Assert.Equal(0, Call(r, CWebApiUrl.eTYPE.INIT_PLAYER, new Hashtable { { "first_name", "Hana" }, { "second_name", "Mori" } }).Key);
		Assert.Contains("[api] POST methods/init_player", Engine.Lines);
		Hashtable status = CFileManager.LoadJson("player.play_status/header.json", CFileManager.TYPE_PATH.TYPE_OBJECT, true, false, false);
		Assert.Equal(0x01, status["progress_status"]);
	}

	[Fact]
	public void CheckRevisionDownloadsNewAndUpdatedResourcesOnly()
	{
		Receiver r = Start();
		Call(r, CWebApiUrl.eTYPE.REGIST);
		int resources = Directory.GetDirectories(Path.Combine(GameHost.Server.DataFolder, "resources")).Length;

		Call(r, CWebApiUrl.eTYPE.CHECK_REVISION, new Hashtable());
		Assert.Equal(resources, Download(r).Count);
		Assert.NotNull(CFileManager.LoadJson("game_detail/daisy/header.json", true));
		Assert.Equal("download.png", CFileManager.LoadJson("loading/loading001/header.json", true)["IMG_SYS_DOWNLOAD"]);

		Call(r, CWebApiUrl.eTYPE.CHECK_REVISION, new Hashtable());
		Assert.False(CDownloadManager.Instance.DownloadTmpCheck());

		string header = Path.Combine(GameHost.Server.DataFolder, "resources/game_detail.daisy/header.json");
		DateTime written = File.GetLastWriteTimeUtc(header);
		try
		{
			File.SetLastWriteTimeUtc(header, written.AddMinutes(5));
			Call(r, CWebApiUrl.eTYPE.CHECK_REVISION, new Hashtable());
			Assert.Equal(new[] { "[download] res/game_detail.daisy/header.json" }, Download(r));
		}
		finally { File.SetLastWriteTimeUtc(header, written); }
	}
}
