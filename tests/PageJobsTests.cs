// The web-page jobs: My Page, the page commands, mail, gifts and items, the character and other pages, the
// common menu and the error paths, each run from a first start: the Rule page registers the phone, the tutorial page
// picks the starting avatar, then the page goes to My Page.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class PageJobsTests
{
	// From the first start to My Page, its login bonus popup up.
	const string ToMyPage = @"
until Rule 300
wait 20
page webScene(NONE,tutorial,/tutorial_room,NONE)
until TutorialWebViewRoom 900
wait 30
page executionAPI(methods/select_start_avator,start_avator_key:avt_tops_001)
wait 30
page sceneChange(mypage)
until MyPage 300
wait 60
";
	// ... and its popup closed: My Page waits for commands.
	const string AtMyPage = ToMyPage + "popup 0\nwait 30\n";
	// The item list, then an item's page.
	const string ToItemDetail = @"
page sceneChange(item_list)
until ItemList 300
wait 30
page webScene(RICH,item,/item_detail?item_key=avt_tops_001,MYROOM)
until ItemDetail 300
wait 30
";

	static string[] Script(string text) { return text.Split('\n'); }

	// The page sends a command that opens a scene.
	static string Go(string command, string scene) { return "page " + command + "\nuntil " + scene + " 300\nwait 30\n"; }

	// The lines in the order given, each after the one before (-1 when one is missing).
	static int InOrder(IList<string> lines, params string[] texts)
	{
		int at = -1;
		foreach (string text in texts)
		{
			int next = -1;
			for (int i = at + 1; i < lines.Count && next < 0; i++) if (lines[i].Contains(text)) next = i;
			if (next < 0) return -1;
			at = next;
		}
		return at;
	}

	static void AssertInOrder(HostRun run, params string[] texts)
	{
		Assert.True(run.ExitCode == 0 && InOrder(run.Lines, texts) >= 0, run.ToString());
	}

	static void AssertInOrder(params string[] texts)
	{
		Assert.True(InOrder(Engine.Lines, texts) >= 0, string.Join("\n", Engine.Lines));
	}

	// In-process: the game from its first start, on the test's own server.
	static void Run(string script)
	{
		Assert.True(GameHost.RunScript(Script(script)), string.Join("\n", Engine.Lines));
	}

	static CSceneManager SceneManager { get { return GameObject.Find("SceneManagerObject").GetComponent<CSceneManager>(); } }

	// A game server of the test's own, on a copy of the stand-in's data, which the test changes as the server's
	// operator would (a notice published, a resource updated, the clock); the host's own server comes back afterwards.
	sealed class OwnServer : IDisposable
	{
		readonly GameServer m_saved = GameHost.Server;
		readonly string m_savedUrl = GameHost.ServerUrl;
		public readonly string Data = Path.Combine(Path.GetTempPath(), "pagejobs-" + Guid.NewGuid().ToString("N"));

		public OwnServer()
		{
			string from = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameServerData");
			foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories)) Directory.CreateDirectory(dir.Replace(from, Data));
			foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) File.Copy(file, file.Replace(from, Data));
			GameHost.Server = GameServer.Start(Data, null);
			GameHost.ServerUrl = GameHost.Server.Url;
			// The phone, new, starts the game.
			GameHost.Setup(true);
			Engine.Output = null;
			GameHost.Run(new string[0]);
		}

		/// <summary>The server's files of a resource change now: its revision is newer than the phone's.</summary>
		public void Update(string resource)
		{
			foreach (string file in Directory.GetFiles(Path.Combine(Path.Combine(Data, "resources"), resource)))
				File.SetLastWriteTimeUtc(file, DateTime.UtcNow.AddMinutes(10));
		}

		public GameServerApi.Player Player { get { return GameHost.Server.Api.Find(CSaveLoadManager.LoadInt("pid")); } }

		public void Dispose()
		{
			GameHost.Server.Stop();
			GameHost.Server = m_saved;
			GameHost.ServerUrl = m_savedUrl;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Directory.Delete(Data, true);
		}
	}

	[Fact]
	public void MyPageChecksRevisionStoryBonusAndNoticesThenRunsCommands()
	{
		using (OwnServer server = new OwnServer())
		{
			File.AppendAllText(Path.Combine(server.Data, "catalog.txt"), "notice information_new\n");
			Run(ToMyPage + "popup 0\nwait 10\npopup 0\nwait 10\n");
			AssertInOrder("[scene] MyPage", "[api] POST methods/check_revision", "[api] POST methods/forcing_adv",
				"# FORCING_ADV : result_code = 1", "[api] POST methods/login_info", "[download] img/login_day1.png",
				"[popup] none / image ", "[popup] close none", "[api] POST methods/information_list",
				"[popup] info / web " + GameHost.ServerUrl + "information_new?", "[popup] close info");

			// The server has new data and a story the player began: My Page downloads first, then plays the story.
			server.Update("image.bg_room");
			server.Player.Playing = "scn_001.chr_sora.daisy";
			Engine.Lines.Clear();
			Run("page sceneChange(mypage)\nuntil Loading 300\nuntil MyPage 300\nuntil Adventure 300");
			AssertInOrder("[scene] MyPage", "[api] POST methods/check_revision", "[scene] Loading", "[download] res/image.bg_room/image.jpg",
				"[scene] MyPage", "[api] POST methods/check_revision", "[api] POST methods/forcing_adv",
				"# FORCING_ADV : command : playADV(daisy,chr_sora,scn_001,scn_001.chr_sora.daisy)", "[scene] Adventure");
		}
	}

	[Fact]
	public void PageCommandsChangeScenesShowPopupsAndOpenTheBrowser()
	{
		HostRun run = HostRun.Start(ToMyPage + @"
page sceneChange(vmail_box)
wait 20
popup 0
until MailBox 300
wait 30
page popUpCommand(YES_NO,CONFIRM,%E7%A7%BB%E5%8B%95%E3%81%97%E3%81%BE%E3%81%99%E3%81%8B%EF%BC%9F,sceneChange(item_list),null)
wait 5
popup 1
wait 10
page popUpCommand(YES_NO,CONFIRM,%E7%A7%BB%E5%8B%95%E3%81%97%E3%81%BE%E3%81%99%E3%81%8B%EF%BC%9F,sceneChange(item_list),null)
wait 5
popup 0
until ItemList 300
wait 30
page webScene(RICH,%E8%A9%B3%E7%B4%B0,/item_detail?item_key=avt_tops_001,MYROOM,-1)
until ItemDetail 300
wait 30
page executionAPI(methods/get_player_batch_status)
wait 20
page popUpCall(infomation)
wait 5
popup 0
wait 10
page accessBrowser(http://www.example.com/news,sceneChange(vmail_box))
until MailBox 300
wait 30
page accessStore(market://details?id=com.chip.daisy)
wait 10
page sceneChange(shop,COIN)
until CoinShop 300
wait 30
page sceneChange(shortage_currency,TICKET)
until TicketShop 300
wait 30
page shopDetailCall(%E8%8A%B1,itm_flower,set_flower)
until ShopItemDetail 300
wait 30
page pushItemListCall(cap_001)
until CapsuleGetItemList 300
wait 30
");
		// A command sent while My Page's popup is up runs when it closes.
		AssertInOrder(run, "[webview] page sceneChange(vmail_box)", "[popup] press 0 close", "[scene] MailBox",
			"[popup] confirm / 移動しますか？ [yes|no]", "[popup] press 1 no", "[popup] confirm / 移動しますか？", "[popup] press 0 yes", "[scene] ItemList",
			"[scene] ItemDetail", "item_detail?item_key=avt_tops_001&", "[webview] page executionAPI(methods/get_player_batch_status)",
			"[api] POST methods/get_player_batch_status", "/information?update_count=", "[browser] http://www.example.com/news", "[scene] MailBox",
			"[browser] market://details?id=com.chip.daisy", "[scene] CoinShop", "[scene] TicketShop",
			"[scene] ShopItemDetail", "shopitemdetail?item_key=itm_flower&shop_set_key=set_flower", "[scene] CapsuleGetItemList");
	}

	[Fact]
	public void ASerialAnimationPlaysThenRunsItsCommand()
	{
		HostRun run = HostRun.Start("until Rule 300\nwait 20\n" +
			"page playSerialAnimation(sceneChange(character_select,daisy),{avt_tops_001,3,eff_heart,anm_get_item})\nuntil BoyFriend 700\n");
		AssertInOrder(run, "[scene] AnimetionRoom", "[texture] m_TextureItem", "[movie] play ", "[movie] end ", "[scene] BoyFriend");
	}

	[Fact]
	public void MailOpensAndIsDeletedAfterItsConfirmation()
	{
		HostRun run = HostRun.Start(AtMyPage + @"
page executionAPI(methods/send_vmail,vmail_key:vm_001)
wait 30
page sceneChange(vmail_box)
until MailBox 300
wait 30
page mailCall(2)
until MailDetail 300
wait 30
page popUpCommand(DELETE_NO,MAILDELETE,このメールを削除しますか？,executionAPI(methods/delete_vmail,vmail_id:2),null)
wait 10
popup 1
wait 10
page popUpCommand(DELETE_NO,MAILDELETE,このメールを削除しますか？,executionAPI(methods/delete_vmail,vmail_id:2),null)
wait 10
popup 0
until MailBox 300
");
		AssertInOrder(run, "[api] POST methods/send_vmail", "[scene] MailBox", "[webview] page mailCall(2)", "[api] POST methods/open_vmail",
			"[scene] MailDetail", "maildetail?vmail_id=2&", "[popup] maildelete / このメールを削除しますか？ [delete|no]", "[popup] press 1 no",
			"[popup] maildelete / このメールを削除しますか？", "[popup] press 0 delete", "[api] POST methods/delete_vmail", "[scene] MailBox");
		Assert.Single(run.Lines.FindAll(l => l.Contains("[api] POST methods/delete_vmail")));
	}

	[Fact]
	public void GiftsAreTakenItemsGivenAndNewItemDataDownloadedOnTheWayHome()
	{
		using (OwnServer server = new OwnServer())
		{
			Run(AtMyPage + @"
page webScene(RICH,%E5%8F%97%E5%8F%96,/acceptance,MYPAGE)
until Acceptance 300
wait 30
page executionAPI(methods/acceptance_get,acceptance_id:1)
wait 30
page executionAPI(methods/buy_shop_set,shop_set_key:set_flower,count:1)
wait 30
page sceneChange(character_present,daisy,chr_sora)
until Present 300
wait 30
page executionAPI(methods/present_item,game_key:daisy,character_key:chr_sora,item_key:itm_flower,count:1)
wait 30
" + ToItemDetail);
			AssertInOrder("[scene] Acceptance", "/acceptance?", "[api] POST methods/acceptance_get", "[api] POST methods/buy_shop_set",
				"[scene] Present", "/present?game_key=daisy&type=PRESENT&character_key=chr_sora&", "[api] POST methods/present_item",
				"[scene] ItemList", "/itemlist?type=ITEM&", "[scene] ItemDetail", "/item_detail?item_key=avt_tops_001&");
			Assert.Equal(600 - 100, server.Player.Wallet["coin"]);		// 500, the day's 100 taken, a flower bought
			Assert.Equal(0, server.Player.Items["itm_flower"].Count);		// and given
			Assert.Equal(10, server.Player.Love["daisy/chr_sora"]);

			// The avatar's data is new on the server: on the way home GetItemList registers it and Loading fetches it.
			server.Update("avatar.avt_tops_001");
			Engine.Lines.Clear();
			Run("page sceneChange(mypage)\nuntil GetItemList 300\nuntil MyPage 600");
			AssertInOrder("[scene] GetItemList", "[api] POST methods/refresh_item_list", "[api] POST methods/get_item_list", "DownloadItemList",
				"[scene] Loading", "[download] res/avatar.avt_tops_001/image.png", "[scene] MyPage");
		}
	}

	// A scene that no page command opens (a button of another scene's file opens it): the test presses for it.
	static void Open(string scene)
	{
		Engine.Print("host", "open " + scene);
		SceneManager.NextSceneFadeAnime(scene, 0.17f, false, false, string.Empty);
		Run("until " + scene + " 300\nwait 30");
	}

	[Fact]
	public void CharacterStoryQuestCapsuleAndOtherPagesOpenWithTheirKeys()
	{
		using (new OwnServer())
		{
			Run(AtMyPage +
				Go("sceneChange(character_story,daisy,chr_sora)", "StoryMode") +
				Go("sceneChange(event,daisy,chr_sora,evt_001)", "StoryEvent") +
				Go("sceneChange(character_rendezvous,daisy,chr_sora)", "DateTop") +
				Go("sceneChange(character_love_detail,daisy,chr_sora)", "LoveDetail") +
				Go("sceneChange(quest,daisy,chr_sora,qst_001)", "QuestDetail") +
				Go("sceneChange(quest_capsule,%E3%82%AF%E3%82%A8%E3%82%B9%E3%83%88,daisy,chr_sora,qst_001,cap_001)", "QuestQuestCapsule") +
				Go("sceneChange(capsule,cap_001)", "Gatya") +
				"page popUpCall(capsule_rate,cap_001)\nwait 10\npopup 0\nwait 10\npage executionAPI(methods/buy_capsule,capsule_key:cap_001,capsule_index:1)\nwait 30\n" +
				Go("webScene(RICH,%E7%8D%B2%E5%BE%97,/item_get_list,CAPSULE)", "CapsuleGetItemList") +
				Go("webScene(RICH,%E3%81%8A%E7%9F%A5%E3%82%89%E3%81%9B,/webpage?page=news,NONE)", "WebViewRoom") +
				Go("webScene(NONE,%E3%83%81%E3%83%A5%E3%83%BC%E3%83%88%E3%83%AA%E3%82%A2%E3%83%AB,/webpage?page=tutorial_2,NONE)", "TutorialWebViewRoom") +
				Go("sceneChange(tutorial)", "Tutorial") +
				Go("webScene(RICH,%E3%81%8A%E4%BB%95%E4%BA%8B,/work,MYPAGE)", "Work") +
				Go("webScene(SINPLE,%E3%83%A1%E3%83%8B%E3%83%A5%E3%83%BC,/menu,OPTION)", "Config"));
			string keys = "game_key=daisy&character_key=chr_sora&";
			AssertInOrder("[scene] StoryMode", "/storymode?" + keys, "[scene] StoryEvent", "/storyevent?game_key=daisy&story_key=evt_001&character_key=chr_sora&",
				"[scene] DateTop", "/datetop?" + keys, "[scene] LoveDetail", "/lovedetail?" + keys,
				"[api] POST methods/get_quest_status", "[scene] QuestDetail", "/questdetail?game_key=daisy&quest_key=qst_001&character_key=chr_sora&",
				"[scene] QuestQuestCapsule", "/questquestcapsule?game_key=daisy&capsule_key=cap_001&quest_key=qst_001&character_key=chr_sora&",
				"[scene] Gatya", "/capsule_top?capsule_key=cap_001&", "[popup] itempercent / web ", "[api] POST methods/buy_capsule",
				"[scene] CapsuleGetItemList", "/item_get_list?", "[scene] WebViewRoom", "/webpage?page=news&",
				"[scene] TutorialWebViewRoom", "/webpage?page=tutorial_2&", "[scene] Tutorial", "/tutorial?", "[scene] Work", "/work?",
				"[scene] Config", "/menu?");
			Assert.Contains(Engine.Lines, l => l.StartsWith("[popup] itempercent / web ") && l.Contains("/capsule_contents?capsule_key=cap_001&"));

			// The profile of the character chosen in BoyFriend, the present's detail and the avatar pages.
			SceneManager.setSceneData(CSceneBoyFriend.TakeOverCharacterKey, "chr_sora");
			Engine.Lines.Clear();
			foreach (string scene in new[] { "ProfileDetail", "PresentDetail", "AvatarList", "AvatarDetail", "AvatarItemDetail" }) Open(scene);
			AssertInOrder("[scene] ProfileDetail", "/profiledetail?character_key=chr_sora&", "[scene] PresentDetail", "/presentdetail?",
				"[scene] AvatarList", "/avatarlist?", "[scene] AvatarDetail", "/avatardetail?", "[scene] AvatarItemDetail", "[webview] load ");
			Assert.DoesNotContain(Engine.Lines, l => l.StartsWith("[popup]"));
		}
	}

	[Fact]
	public void FooterHeaderBackKeyAndTheDayChangeFindTheirScenes()
	{
		using (OwnServer server = new OwnServer())
		{
			Run(AtMyPage + @"
press GATYA
until Gatya 300
wait 30
press SHOP
until Shop 300
wait 30
press CONFIG
until Config 300
wait 30
press MYPAGE
until MyPage 300
wait 60
" + ToItemDetail + @"
key Escape
until ItemList 300
wait 30
page webScene(RICH,item,/item_detail?item_key=avt_tops_001,MYROOM,-1)
until ItemDetail 300
wait 30
key Escape
until MyPage 300
wait 60
key Escape
wait 5
popup 1
wait 5
");
			AssertInOrder("[scene] Gatya", "[scene] Shop", "[scene] Config", "[host] > press MYPAGE", "[scene] GetItemList", "[scene] MyPage",
				"[scene] ItemList", "[scene] ItemDetail", "[host] > key Escape", "[audio] play se_cancel", "[scene] ItemList",
				"[scene] ItemDetail", "[host] > key Escape", "[scene] MyPage",
				"[host] > key Escape", "[popup] confirm / アプリを終了しますか？ [yes|no]", "[popup] press 1 no");

			// The header of a profile: back, then My Page.
			Run("page sceneChange(item_list)\nuntil ItemList 300\nwait 30");
			SceneManager.setSceneData(CSceneBoyFriend.TakeOverCharacterKey, "chr_sora");
			Open("ProfileDetail");
			Run("press HeaderLeft\nuntil ItemList 300\nwait 30");
			SceneManager.setSceneData(CSceneBoyFriend.TakeOverCharacterKey, "chr_sora");
			Open("ProfileDetail");
			Run("press HeaderRight\nuntil MyPage 300\nwait 60");
			AssertInOrder("[scene] ProfileDetail", "[host] > press HeaderLeft", "[scene] ItemList", "[scene] ProfileDetail", "[host] > press HeaderRight", "[scene] MyPage");

			// The server's clock passes 04:00 while the player is on a page: the next page goes back to My Page.
			Run("page sceneChange(item_list)\nuntil ItemList 300\nwait 30\nclock -0.0134\npage executionAPI(methods/get_player_batch_status)\nwait 10\nwait 1.5s\n" +
				"page sceneChange(vmail_box)\nuntil MailBox 300\nwait 30\npopup 0\nuntil MyPage 300");
			AssertInOrder("[scene] MailBox", "[popup] confirm / 日付が変わりました。", "[popup] press 0 OK", "[scene] MyPage");
			// A key that the phone has not got: the step fails.
			Assert.False(GameHost.RunScript(new[] { "key B" }));
		}
	}

	// Scenes with no class of their own open their page from their trigger; the back key or the header goes back.
	[Fact]
	public void ScenesWithoutTheirOwnClassOpenTheirPagesAndGoBack()
	{
		using (new OwnServer())
		{
			Run(AtMyPage + Go("sceneChange(help)", "HelpFaq") + Go("sceneChange(collection,avatar)", "Collection") +
				Go("itemDetailCall(itm_flower,%E8%8A%B1)", "CollectionDetail") + Go("webScene(SINPLE,c,/copyright,OPTION)", "CopyRight") +
				Go("webScene(SINPLE,i,/inquiry_top,OPTION)", "Inquiry") + Go("webScene(SINPLE,i,/inquiry_form,OPTION)", "InquiryForm") +
				Go("webScene(SINPLE,n,/notify_form,OPTION)", "NotifyForm"));
			CCommonManager.Instance.CallBack_Album();
			Run("until AlbumList 300\nwait 30");
			Assert.NotNull(GameObject.Find("SceneObject").GetComponent<CSceneAlbum>());
			Run("key Escape\nuntil NotifyForm 300\nwait 30\nkey Escape\nuntil InquiryForm 300\nwait 30\n" +
				"page playScenario(scn_sora_01.chr_sora.daisy)\nuntil Adventure 300\nwait 60\npress Option\nuntil ConfigAdv 300\nwait 30\n" +
				"press HeaderLeft\nuntil Adventure 300\nwait 60\npress Help\nuntil HelpFaq 300\nwait 30\nkey Escape\nuntil Adventure 300");
			AssertInOrder("[scene] HelpFaq", "/helpfaq?", "[scene] Collection", "/collection?", "[scene] CollectionDetail", "/collectiondetail?",
				"[scene] CopyRight", "/copyright?", "[scene] Inquiry", "/inquiry_top?", "[scene] InquiryForm", "/inquiry_form?",
				"[scene] NotifyForm", "/notify_form?", "[scene] AlbumList", "/albumlist?", "[host] > key Escape", "[scene] NotifyForm",
				"[host] > key Escape", "[scene] InquiryForm", "[scene] Adventure", "[scene] ConfigAdv", "/configadv?", "[label] m_Label \"オプション\"",
				"[host] > press HeaderLeft", "[scene] Adventure", "[scene] HelpFaq", "/helpfaq?", "[host] > key Escape", "[scene] Adventure");
		}
	}

	[Fact]
	public void ServerErrorsShowTheirMessageAndAnUnreachableServerIsTriedAgain()
	{
		using (new OwnServer())
		{
			Run(AtMyPage);
			Engine.Lines.Clear();
			Run(@"offline on
page executionAPI(methods/get_player_batch_status)
wait 10
offline off
popup 0
wait 10
page executionAPI(methods/present_item,game_key:daisy,character_key:chr_sora,item_key:itm_cake,count:1)
wait 10
popup 0
until Title 300
");
			AssertInOrder("no host retry 1", "no host retry 2", "[popup] netfoul / 通信に失敗しました。\\n電波の良いところで再度お試しください [retry]", "[popup] press 0 retry",
				"[api] POST methods/get_player_batch_status",
				"[api] POST methods/present_item", "[popup] notice / このアイテムは持っていません。", "[popup] press 0 OK", "[scene] Title");
			Assert.Single(Engine.Lines.FindAll(l => l.Contains("[api] POST methods/get_player_batch_status")));
		}
	}
}
