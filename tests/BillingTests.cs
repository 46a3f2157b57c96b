// In-app billing: CAddOn driven as the web page's buyAddon command drives it (CWebApiCommandRunner.BuyAddon), with
// CAddOnCheck, GoogleIABEventListener and ReceiptSyori.ReceiptManager. The billing stand-in answers unpaid unless the
// test itself sets TestPaysNextPurchase.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BillingTests
{
	const string Addon = "com.chip.daisy.jewel100";

	// The phone as CSceneInit leaves it: the manager scenes loaded and CAddOn initialised.
	static void Boot(bool fresh)
	{
		GameHost.Setup(fresh);
		foreach (string scene in new[] { "SceneManager", "FadeAnime", "SoundManager", "MovieManager", "CommonMenu", "GlobalConfig" })
			Application.LoadLevelAdditive(scene);
		GameHost.Step(1);
		CAddOn.Instance.Init();
		GameHost.Step(1);
	}

	// The page's command buyAddon(jewel100,JWS_001), run in a frame as the scenes run it.
	static void Buy()
	{
		CURLScheme.CData data = new CURLScheme.CData
		{
			m_command_type = CURLScheme.eCOMMAND_TYPE.buyAddon,
			m_ht = new Hashtable { { "ANDROID_ADDON_ID", Addon }, { "JEWEL_SET_ID", "JWS_001" } },
		};
		System.Action command = null;
		command = () => { Engine.BeforeUpdate -= command; CWebApiCommandRunner.BuyAddon(data, null); };
		Engine.BeforeUpdate += command;
		GameHost.Step(1);
	}

	static int Count(string text) { return Engine.Lines.FindAll(l => l.Contains(text)).Count; }

	[Fact]
	public void UnpaidPurchaseEndsInFailurePopupAndCreditsNothing()
	{
		GoogleIAB.Reset();
		Boot(true);
		Buy();
		GameHost.Step(2);

		Assert.Equal(1, Count("[billing] purchaseProduct " + Addon + " -> unpaid"));
		Assert.Equal(1, Count("[popup] notice / 購入できませんでした。 [OK]"));
		Assert.Equal(0, Count("buy_set_jewel"));
		Assert.Empty(Engine.Errors);
		Assert.Empty(GoogleIAB.Owned);
		Assert.Equal(0, ReceiptSyori.ReceiptManager.Instance.getFactor());
		Assert.Equal(0, CSaveLoadManager.LoadInt("buyaddon"));
		Assert.False(CAddOn.Instance.m_buyendflg);		// the shop's page is unlocked again
	}

	[Fact]
	public void PaidReceiptIsKeptAcrossRestartAndHoldsBackTheNextPurchase()
	{
		GoogleIAB.Reset();
		Boot(true);
		GoogleIAB.TestPaysNextPurchase = true;
		Buy();
		GameHost.Step(1);		// CAddOn stores the store's answer and sends it: the app dies here
		string receipt = GoogleIABEventListener.Instance.m_game_api_receiptdata;
		Assert.StartsWith(Addon + "&{", receipt);

		Boot(false);
		Assert.Equal(1, ReceiptSyori.ReceiptManager.Instance.getFactor());
		Assert.Equal(receipt, ReceiptSyori.ReceiptManager.Instance.getData(1, "android_receipt"));
		Assert.Equal(1, CSaveLoadManager.LoadInt("buyaddon"));

		GoogleIAB.TestPaysNextPurchase = true;
		Buy();
		Assert.Equal(0, Count("[billing] purchaseProduct"));		// the stored receipt is sent again first
	}

	[Fact]
	public void ListenerLatchesStoreAnswersWithoutChangingListsHandedOut()
	{
		GoogleIAB.Reset();
		Boot(true);
		GoogleIABEventListener listener = GoogleIABEventListener.Instance;
		Assert.Equal(GoogleIABEventListener.IAB_SPSTATE.OK, listener.m_iabsupport);

		GoogleIAB.TestPaysNextPurchase = true;
		GoogleIAB.purchaseProduct(Addon);
		GameHost.Step(1);
		Assert.Equal(GoogleIABEventListener.Status_Type.PURCHASE_OK, listener.StatusType);
		string[] parts = listener.m_game_api_receiptdata.Split('&');
		Assert.Equal(new[] { Addon, GoogleIAB.Owned[0].originalJson, GoogleIAB.Owned[0].signature }, parts);

		GoogleIAB.queryInventory(new[] { Addon, "com.chip.daisy.jewel500" });
		GameHost.Step(1);
		Assert.Equal(GoogleIABEventListener.Status_Type.RESTORE_OK, listener.StatusType);
		List<string> held = listener.m_restorelist;		// CAddOn keeps this list and removes from it itself
		Assert.Equal(new[] { listener.m_game_api_receiptdata }, held);

		GoogleIAB.consumeProduct(Addon);
		GameHost.Step(1);
		Assert.Equal(GoogleIABEventListener.Status_Type.CONSUME_OK, listener.StatusType);
		Assert.Empty(listener.m_restorelist);
		Assert.Single(held);

		GoogleIAB.consumeProduct(Addon);
		GameHost.Step(1);
		Assert.Equal(GoogleIABEventListener.Status_Type.CONSUME_FAILED, listener.StatusType);

		GoogleIAB.BillingSupported = false;		// the shops re-initialise on UNSUPPORTED
		CAddOn.Instance.ReInit();
		GameHost.Step(1);
		Assert.Equal(GoogleIABEventListener.IAB_SPSTATE.UNSUPPORTED, listener.m_iabsupport);
	}

	// ---- With the game server (CWebApi and the server stand-in started by the host) ----

	static int Jewel() { return (int)CObjectLoad.PlayerWallet(null)["jewel"]; }

	// A new player registers on the terms page, whose command is a purchase the test pays; runs until the store
	// has charged (the receipt not yet sent). Returns the jewels the server gave at registration.
	static int PayInRule()
	{
		GoogleIAB.Reset();
		GameHost.Setup(true);
		GoogleIAB.TestPaysNextPurchase = true;
		Assert.True(GameHost.Run(new[] { "until Rule", "wait 30", "page buyAddon(" + Addon + ",JWS_001)" }));
		for (int i = 0; i < 300 && GoogleIAB.Owned.Count == 0; i++) Assert.True(GameHost.Step(1));
		Assert.Single(GoogleIAB.Owned);
		return Jewel();
	}

	static void StepUntilConsumed()
	{
		for (int i = 0; i < 300 && GoogleIAB.Owned.Count > 0; i++) Assert.True(GameHost.Step(1));
		Assert.Empty(GoogleIAB.Owned);
		Assert.True(GameHost.Step(2));		// CAddOn takes the store's answer in its next Update
		Assert.Equal(0, ReceiptSyori.ReceiptManager.Instance.getFactor());
		Assert.Equal(0, CSaveLoadManager.LoadInt("buyaddon"));
	}

	[Fact]
	public void PaidPurchaseReceiptReachesServerAndWalletGrows()
	{
		int before = PayInRule();
		StepUntilConsumed();
		Assert.True(Count("methods/buy_set_jewel") > 0);
		Assert.True(Jewel() > before);
	}

	[Fact]
	public void PurchaseInterruptedBeforeServerIsRecoveredAtTitle()
	{
		int before = PayInRule();
		GameHost.Setup(false);		// the app dies before the receipt reaches the server
		Assert.True(GameHost.Run(new[] { "until Title 900", "wait 30", "tap" }));
		StepUntilConsumed();
		Assert.True(Count("methods/buy_set_jewel") > 0);
		Assert.True(Jewel() > before);
	}
}
