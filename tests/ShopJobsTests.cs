// Shops and purchases, run as the host runs them: a new player registers on the terms page, whose command
// opens a shop; the shop page's commands buy. The billing stand-in answers unpaid unless the test itself pays.
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopJobsTests
{
	const string Addon = "com.chip.daisy.jewel100";
	static readonly string[] ToJewelShop = { "until Rule 300", "wait 20", "page sceneChange(shop,JEWEL)", "until JewelShop 300", "wait 40" };

	static int Count(string text) { return Engine.Lines.Count(l => l.Contains(text)); }

	[Fact]
	public void ShopsOpenTheirPagesWithTheirCategory()
	{
		GameHost.Setup(true);
		Assert.True(GameHost.Run(new[] { "until Rule 300", "wait 20",
			"page sceneChange(shop)", "until Shop 300", "wait 40",
			"page sceneChange(shop,COIN)", "until CoinShop 300", "wait 40",
			"page sceneChange(shop,TICKET)", "until TicketShop 300", "wait 40",
			"page sceneChange(shop,ITEM)", "until ItemShop 300", "wait 40",
			"page sceneChange(shop,TOPS)", "until AvatarShop 300", "wait 40",
			"page sceneChange(shop,CLOSET)", "until ClosetExtend 300", "wait 40",
			"page sceneChange(shop,JEWEL)", "until JewelShop 300", "wait 40",
			"page shopDetailCall(%E5%B8%BD%E5%AD%90,avt_tops_001,set_flower)", "until ShopItemDetail 300", "wait 40" }));
		// No page of the game opens ShopAvatarDetail: a button of a scene file would, with the item the detail call left.
		GameObject.Find("SceneObject").GetComponent<CSceneBase>().m_csmanager.NextSceneFadeAnime("ShopAvatarDetail");
		Assert.True(GameHost.RunScript(new[] { "until ShopAvatarDetail 300", "wait 40" }));

		foreach (string page in new[] { "/shop?", "/coinshop?category=COIN&", "/ticketshop?category=TICKET&", "/itemshop?category=ITEM&",
			"/avatarshop?category=TOPS&", "/closetextend?category=CLOSET&", "/jewelshop?",
			"/shopitemdetail?item_key=avt_tops_001&shop_set_key=set_flower&", "/shopavatardetail?item_key=avt_tops_001&shop_set_key=set_flower&" })
			Assert.Equal(1, Count("[webview] load " + GameHost.ServerUrl + page.Substring(1)));
		Assert.Equal(2, Count("[label] m_Label \"帽子\""));
	}

	// The coin shop's exchange: trade, cancel, then more than the coin held (500 at the start).
	[Fact]
	public void ExchangeConfirmsSpendsCoinAndShowsTheWallet()
	{
		HostRun run = HostRun.Start(string.Join("\n", "until Rule 300", "wait 20", "page sceneChange(shop,COIN)", "until CoinShop 300", "wait 40",
			"page buyCheck(set_flower,%E8%8A%B1%E6%9D%9F,GOLD,100,2)", "wait 5", "popup 0", "wait 30",
			"page buyCheck(set_cake,%E3%82%B1%E3%83%BC%E3%82%AD,GOLD,200,0)", "wait 5", "popup 1", "wait 30",
			"page buyCheck(set_cake,%E3%82%B1%E3%83%BC%E3%82%AD,GOLD,200,5)", "wait 5", "popup 0", "wait 30"));
		Assert.True(run.ExitCode == 0, run.ToString());
		int trade = run.Index("[popup] buy / 花束を2個\\nゴールド200個と交換しますか？ [trade|cancel]");
		int cancel = run.Index("[popup] buy / ケーキをゴールド200個と交換しますか？ [trade|cancel]");
		int tooMuch = run.Index("[popup] buy / ケーキを5個\\nゴールド1000個と交換しますか？ [trade|cancel]");
		Assert.True(trade > 0 && cancel > trade && tooMuch > cancel, run.ToString());
		Assert.Equal(new[] { "[sprite] Coin0 0", "[sprite] Coin1 0", "[sprite] Coin2 5" }, run.Lines.Where(l => l.StartsWith("[sprite] Coin")).Take(3));
		int sent = run.Index("[api] POST methods/buy_shop_set");
		Assert.True(sent > trade && sent < cancel);
		Assert.True(run.Index("[sprite] Coin2 3") > trade);		// 500 - 2 x 100
		Assert.Equal(2, run.Lines.Count(l => l.Contains("buy_shop_set")));		// none for the cancel
		Assert.True(run.Index("[popup] notice / 所持数が足りません。\\nタイトルに戻ります。 [OK]") > tooMuch);
	}

	// The jewel shop's purchase: unpaid, then paid by this test; jewels are credited and shown only for the paid one.
	[Fact]
	public void JewelsAreCreditedOnlyForAPurchaseTheTestPays()
	{
		GoogleIAB.Reset();
		GameHost.Setup(true);
		Assert.True(GameHost.Run(ToJewelShop.Concat(new[] { "page buyAddon(" + Addon + ",JWS_001)", "wait 10" })));
		Assert.Equal(1, Count("[billing] purchaseProduct " + Addon + " -> unpaid"));
		Assert.Equal(1, Count("[popup] notice / 購入できませんでした。 [OK]"));
		Assert.Equal(0, Count("buy_set_jewel"));

		GoogleIAB.TestPaysNextPurchase = true;
		Assert.True(GameHost.RunScript(new[] { "popup 0", "wait 5", "page buyAddon(" + Addon + ",JWS_001)", "wait 30" }));
		Assert.Equal(1, Count("[billing] purchaseProduct " + Addon + " -> paid"));
		Assert.Equal(1, Count("[api] POST methods/buy_set_jewel"));
		Assert.Equal(1, Count("[billing] consumeProduct " + Addon + " -> consumed"));
		int paid = Engine.Lines.FindIndex(l => l.Contains("-> paid"));
		Assert.Equal(new[] { "[sprite] Jewel1 0", "[sprite] Jewel2 1" }, Engine.Lines.Skip(paid).Where(l => l.StartsWith("[sprite] Jewel")));	// 100
		Assert.Empty(GoogleIAB.Owned);
	}

	// A phone without Google Play billing: the store refuses a purchase; at the next one the shop's re-connect fails
	// and the purchase says Google Play cannot be reached; so does a registered player's Title tap, after each re-connect.
	[Fact]
	public void WithoutBillingPurchasesAndTheTitleSayGooglePlayCannotBeReached()
	{
		string buy = "\npage buyAddon(" + Addon + ",JWS_001)\nwait 15";
		HostRun shop = HostRun.Start("nobilling\n" + string.Join("\n", ToJewelShop) + buy + "\npopup 0\nwait 5" + buy);
		HostRun title = HostRun.Start("nobilling\nuntil Title 900\nwait 30\ntap\nwait 30\npopup 0\nwait 5", false);
		Assert.True(shop.ExitCode == 0 && title.ExitCode == 0, shop + "\n" + title);
		const string noPlay = "[popup] confirm / GooglePlayにアクセスできません。";
		int unpaid = shop.Index("-> unpaid (Billing service unavailable"), refused = shop.Index("[popup] notice / 購入できませんでした。");
		Assert.True(unpaid > 0 && refused > unpaid && shop.Index(noPlay) > refused, shop.ToString());
		const string init = "[billing] init (no key) -> not supported";
		Assert.Equal(new[] { 2, 1, 0 }, new[] { init, "[billing] purchaseProduct", "buy_set_jewel" }.Select(t => shop.Lines.Count(l => l.Contains(t))));
		Assert.Equal(new[] { 2, 2 }, new[] { init, noPlay }.Select(t => title.Lines.Count(l => l.Contains(t))));
	}

	// The app dies in the frame its receipt reached the server, before it read the answer: the Title sends the kept
	// receipt again, the server (which credited the order) credits nothing more, and the store's item is consumed.
	[Fact]
	public void PurchaseCutOffBeforeTheServersAnswerIsSentAgainAtTheTitle()
	{
		GoogleIAB.Reset();
		GameHost.Setup(true);
		GoogleIAB.TestPaysNextPurchase = true;
		Assert.True(GameHost.Run(ToJewelShop.Concat(new[] { "page buyAddon(" + Addon + ",JWS_001)" })));
		for (int i = 0; i < 30 && Count("buy_set_jewel") == 0; i++) Assert.True(GameHost.Step(1));
		Assert.Equal(0, Count("[partytrack] payment"));

		GameHost.Setup(false);
		Assert.True(GameHost.Run(new[] { "until Title 900", "wait 30", "tap", "wait 60" }));
		Assert.Equal(1, Count("[api] POST methods/buy_set_jewel"));
		Assert.Equal(1, Count("[billing] consumeProduct " + Addon + " -> consumed"));
		Assert.Equal(0, Count("[partytrack] payment"));		// the server knew the order: no second sale
		Assert.Equal(100, (int)CObjectLoad.PlayerWallet(null)["jewel"]);
		Assert.Equal(0, ReceiptSyori.ReceiptManager.Instance.getFactor());
		GoogleIAB.Reset();
	}
}
