using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Commands from web pages (CURLScheme) and the pages' URLs (CWebViewMakeURL).
public class UrlSchemeTests
{
	// The game's config scene is loaded first, as CSceneInit does before any web scene.
	private static void StartWithConfig()
	{
		GameHost.Setup(true);
		Application.LoadLevelAdditive("GlobalConfig");
		GameHost.Step(1);
	}

	[Fact]
	public void PageCommandsOpenPopupsAndScenes()
	{
		StartWithConfig();
		List<string> lines = new List<string>();
		Engine.Output = lines.Add;
		Application.LoadLevel("Config");
		bool ok;
		try
		{
			ok = GameHost.RunScript(new[]
			{
				"wait 40",
				"page popUpCall(capsule_rate,CAP_0001)",
				"popup 0",
				"wait 5",
				"page webScene(SINPLE,%E5%88%A9%E7%94%A8%E8%A6%8F%E7%B4%84,/agreement?v=1,OPTION)",
				"until UserPolicy 120",
				"wait 40",
				"link " + GameHost.ServerUrl + "agreement?pid=5",
				"page popUpCommand(YES_NO,CONFIRM,%E6%88%BB%E3%82%8B%EF%BC%9F,webScene(NONE,null,/menu,OPTION,-1),null)",
				"popup 0",
				"until Config 120",
				"wait 30",
			});
		}
		finally { Engine.Output = Console.WriteLine; }
		string run = string.Join("\n", lines);
		Assert.True(ok, run);
		string web = "[webview] load " + GameHost.ServerUrl;
		Assert.Contains("[popup] itempercent / web " + GameHost.ServerUrl + "capsule_contents?capsule_key=CAP_0001&", run);
		Assert.Contains("[label] m_Label \"利用規約\"", run);
		Assert.Contains(web + "agreement?v=1&", run);
		Assert.Contains(lines, l => l.StartsWith(web + "agreement?pid=5&") && l.Split(new[] { "pid=" }, 0).Length == 2 && l.Contains("&hkey="));
		Assert.Contains("[popup] confirm / 戻る？ [yes|no]", run);
		Assert.True(lines.FindLastIndex(l => l.StartsWith(web + "menu?")) > lines.IndexOf("[popup] press 0 yes"), run);
	}

	[Fact]
	public void ParsesEachCommandShape()
	{
		CURLScheme s = CURLScheme.Instance;

		CURLScheme.CData quest = s.GetData("unity:sceneChange(quest,GAM_PP,CHR_PP_TSUBAKI,QST_001,-1)");
		Assert.Equal(CURLScheme.eCOMMAND_TYPE.sceneChange, quest.m_command_type);
		Assert.Equal(CURLScheme.ePARAMETER_TYPE.p_quest, quest.m_parameter_type);
		Assert.Equal(new object[] { "GAM_PP", "CHR_PP_TSUBAKI", "QST_001", -1 },
			new[] { "GAME_KEY", "CHARACTER_KEY", "QUEST_KEY", "STACK_DELETE" }.Select(k => quest.m_ht[k]));
		Assert.Null(s.GetData("sceneChange(mypage)").m_ht["STACK_DELETE"]);
		Assert.Equal("CAP_0001", s.GetData("popUpCall(capsule_rate,CAP_0001)").m_ht["CAPSULE_KEY"]);

		// ints where the handlers cast to int; free text stays %-escaped
		CURLScheme.CData form = s.GetData("inputform(Default,1,0,first_name,/set_name?first_name=Hana&x=1)");
		Assert.Equal(new object[] { "Default", 1, 0, "first_name", "/set_name?first_name=Hana&x=1" },
			new[] { "ACTION", "NUM1", "NUM2", "TYPE", "URL" }.Select(k => form.m_ht[k]));
		CURLScheme.CData buy = s.GetData("buyCheck(SET_001,%E3%83%90%E3%83%A9%2C,EXCHANGE,100,2)");
		Assert.Equal(new object[] { "SET_001", "%E3%83%90%E3%83%A9%2C", "EXCHANGE", "100", 2 },
			new[] { "SHOP_SET_ID", "NAME", "SHOP_TYPE", "PRICE", "COUNT" }.Select(k => buy.m_ht[k]));
		Assert.Equal(1234, s.GetData("mailCall(1234)").m_ht["MAIL_ID"]);

		// nested commands: as CCommonManager.CallBack_Delete builds it, and with an explicit null
		CURLScheme.CData del = s.GetData("popUpCommand(DELETE_NO,MAILDELETE,このメールを削除しますか？,executionAPI(methods/delete_vmail,vmail_id:12))");
		CURLScheme.CData yes = (CURLScheme.CData)del.m_ht["YES_COMMAND"];
		Assert.Equal(CURLScheme.eCOMMAND_TYPE.executionAPI, yes.m_command_type);
		Assert.Equal("methods/delete_vmail,vmail_id:12", yes.m_ht[CURLScheme.NO_LABEL]);
		Assert.False(del.m_ht.ContainsKey("NO_COMMAND"));
		CURLScheme.CData confirm = s.GetData("popUpCommand(YES_NO,CONFIRM,%E8%B3%BC,sceneChange(shop,JEWEL),null)");
		Assert.Equal("JEWEL", ((CURLScheme.CData)confirm.m_ht["YES_COMMAND"]).m_ht["CATEGORY_NAME"]);
		Assert.True(confirm.m_ht.ContainsKey("NO_COMMAND") && confirm.m_ht["NO_COMMAND"] == null);
		CURLScheme.CData browser = s.GetData("accessBrowser(https://example.com/news?a=1,playVoice(VOC_001))");
		Assert.Equal("https://example.com/news?a=1", browser.m_ht["URL"]);
		Assert.Equal("VOC_001", ((CURLScheme.CData)browser.m_ht["COMMAND"]).m_ht[CURLScheme.NO_LABEL]);

		// {...} groups, as the ADV parser reads the same commands
		CURLScheme.CData compound = s.GetData("playCompoundAnimation(ANM_UP,null,{\"EFF_001\",3,\"ITM_001\"})");
		Hashtable one = (Hashtable)((ArrayList)compound.m_ht["ArrayList"])[0];
		Assert.Equal(new object[] { "ANM_UP", null, "EFF_001", "3", "ITM_001" },
			new[] { compound.m_ht["ANIMATION_KEY"], compound.m_ht["COMMAND"], one["EFFECT_KEY"], one["COUNT"], one["ITEM_KEY"] });
		Assert.True(compound.m_ht.ContainsKey("COMMAND"));
		CURLScheme.CData serial = s.GetData("playSerialAnimation(webScene(RICH,x,/shop,SHOP),{ITM_1,1,EFF_1,ANM_1},{ITM_2,2,null,ANM_2})");
		ArrayList list = (ArrayList)serial.m_ht["ArrayList"];
		Assert.Equal("/shop", ((CURLScheme.CData)serial.m_ht["COMMAND"]).m_ht["URL"]);
		Assert.Equal(new object[] { "ANM_1", "ITM_2", null }, new[] { ((Hashtable)list[0])["ANIMATION_KEY"], ((Hashtable)list[1])["ITEM_KEY"], ((Hashtable)list[1])["EFFECT_KEY"] });

		// commands without labels keep their whole inner text
		Assert.Equal("methods/init_player,first_name:%E8%8A%B1%2C,second_name:(x)",
			s.GetData("executionAPI(methods/init_player,first_name:%E8%8A%B1%2C,second_name:(x))").m_ht[CURLScheme.NO_LABEL]);
	}

	[Fact]
	public void AnythingElseLeavesNoCommand()
	{
		GameHost.Setup(true);
		CWebApiCommand command = CWebApiCommand.Instance;
		foreach (string text in new[] { "https://example.com/", "sceneChange(no_such_place)", "jump(1)", "no()", "sceneChange", null })
		{
			command.SetCommand("closetOpen()");
			Assert.True(command.CommandActionCheckOn());
			command.SetCommand(text);
			Assert.Equal(CURLScheme.eCOMMAND_TYPE.no, command.CommandActionCheck());
		}
		command.SetCommand(command.GetCommand("mailCall(7)"));
		Assert.Equal(CURLScheme.eCOMMAND_TYPE.mailCall, command.CommandActionCheck());
		command.Clear();
		Assert.False(command.CommandActionCheckOn());
	}

	private static Dictionary<string, int> KeyCounts(string url)
	{
		return url.Substring(url.IndexOf('?') + 1).Split('&').GroupBy(p => p.Split('=')[0]).ToDictionary(g => g.Key, g => g.Count());
	}

	[Fact]
	public void PageUrlsCarryTheCommonKeysOnce()
	{
		StartWithConfig();
		CSaveLoadManager.Save("pid", 4321);
		CSaveLoadManager.Save("update_count", 3);
		CWebViewMakeURL make = CWebViewMakeURL.Instance;
		string[] common = { "pid", "appver", "main_revision", "hkey", "update_count" };

		string url = make.MakeURL("capsule_top", new Hashtable { { "capsule_key", "CAP 1" }, { "info_type", 1 }, { "none", null } });
		Assert.StartsWith(GameHost.ServerUrl + "capsule_top?", url);
		Assert.Contains("capsule_key=CAP+1", url);
		Assert.Contains("info_type=1", url);
		Assert.Contains("pid=4321", url);
		Assert.Contains("update_count=3", url);
		Assert.DoesNotContain("none", url);
		Assert.All(common, k => Assert.Equal(1, KeyCounts(url)[k]));

		// a key the caller gives (CSceneMyRoom's pid) or the URL already has is not added again
		Assert.Equal(1, KeyCounts(make.MakeURL("avatar_image", new Hashtable { { "size", "L" }, { "pid", 4321 } }))["pid"]);
		string again = make.AddCommonKey(make.AddCommonKey(GameHost.ServerUrl + "agreement?pid=5"));
		Assert.Contains("?pid=5&", again);
		Assert.All(common, k => Assert.Equal(1, KeyCounts(again)[k]));
		Assert.StartsWith(GameHost.ServerUrl + "menu?", make.MakeURL("menu"));

		// only links to the game's own web server get them
		Assert.Equal("http://example.com/x?a=1", make.AddCommonKeyOnCheck("http://example.com/x?a=1"));
		Assert.Contains("&hkey=", make.AddCommonKeyOnCheck(GameHost.ServerUrl + "work?a=1"));
	}
}
