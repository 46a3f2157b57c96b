// In-app billing: GoogleIABEventListener latches for CAddOn what the plug-in's GoogleIABManager events answer. The
// billing stand-in answers unpaid unless the test itself sets TestPaysNextPurchase.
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
	}
}
