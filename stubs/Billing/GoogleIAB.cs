// Stand-in for Prime31's Google In-App Billing plug-in (GoogleIAB, GooglePurchase): the Play store's billing service.
// It answers unpaid: a purchase fails unless a test has set TestPaysNextPurchase, and only a paid purchase makes an
// owned item. It keeps the owned purchases (what queryInventory reports, until consumed) and, for each kind of call,
// the result the store would send back (Last*Result), which the game's GoogleIABEventListener reads; no event is
// raised here. Each call prints "[billing] <call> <arg>".
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased, Canceled, Refunded }

	public string packageName;
	public string orderId;
	public string productId;
	public string developerPayload;
	public string type;
	public long purchaseTime;
	public GooglePurchaseState purchaseState;
	public string purchaseToken;
	public string signature;
	public string originalJson;

	public override string ToString() { return productId + " " + orderId + " " + purchaseState; }
}

/// <summary>What the store answered to one call.</summary>
public sealed class GoogleIABResult
{
	public string Call;
	/// <summary>The sku (or the skus joined by ',') the call was about.</summary>
	public string Argument;
	public bool Success;
	public string Error;
	/// <summary>The purchase made or consumed.</summary>
	public GooglePurchase Purchase;
	/// <summary>The owned purchases a query reports.</summary>
	public List<GooglePurchase> Purchases = new List<GooglePurchase>();

	public override string ToString() { return Call + " " + Argument + (Success ? " ok" : " failed: " + Error); }
}

public static class GoogleIAB
{
	/// <summary>Only a test sets this: the next purchaseProduct is paid (then it turns false again).</summary>
	public static bool TestPaysNextPurchase;
	/// <summary>What areSubscriptionsSupported answers.</summary>
	public static bool SubscriptionsSupported = true;
	/// <summary>Whether init finds billing supported on this phone.</summary>
	public static bool BillingSupported = true;
	public static string PackageName = "com.chip.daisy";

	private static readonly List<GooglePurchase> s_owned = new List<GooglePurchase>();
	private static int s_orders;

	public static string PublicKey { get; private set; }
	public static bool Bound { get; private set; }
	public static bool AutoVerifySignatures { get; private set; }
	public static bool LoggingEnabled { get; private set; }
	/// <summary>Purchases paid and not yet consumed.</summary>
	public static IList<GooglePurchase> Owned { get { return s_owned.AsReadOnly(); } }
	public static string[] LastQueriedSkus { get; private set; }

	public static GoogleIABResult LastInitResult { get; private set; }
	public static GoogleIABResult LastQueryResult { get; private set; }
	public static GoogleIABResult LastPurchaseResult { get; private set; }
	public static GoogleIABResult LastConsumeResult { get; private set; }

	/// <summary>Forgets everything: a fresh store account (for tests).</summary>
	public static void Reset()
	{
		TestPaysNextPurchase = false;
		SubscriptionsSupported = true;
		BillingSupported = true;
		s_owned.Clear();
		s_orders = 0;
		PublicKey = null;
		Bound = false;
		AutoVerifySignatures = false;
		LoggingEnabled = false;
		LastQueriedSkus = null;
		LastInitResult = LastQueryResult = LastPurchaseResult = LastConsumeResult = null;
	}

	public static void init(string publicKey)
	{
		PublicKey = publicKey;
		Bound = BillingSupported;
		LastInitResult = Result("init", publicKey, BillingSupported ? null : "Billing service unavailable on device.");
		Engine.Print("billing", "init " + (string.IsNullOrEmpty(publicKey) ? "(no key)" : publicKey) + (Bound ? "" : " -> not supported"));
	}

	public static void setAutoVerifySignatures(bool shouldVerify)
	{
		AutoVerifySignatures = shouldVerify;
		Engine.Print("billing", "setAutoVerifySignatures " + shouldVerify);
	}

	public static void enableLogging(bool shouldEnable)
	{
		LoggingEnabled = shouldEnable;
		Engine.Print("billing", "enableLogging " + shouldEnable);
	}

	public static bool areSubscriptionsSupported() { return SubscriptionsSupported; }

	public static void queryInventory(string[] skus)
	{
		string arg = skus == null ? "" : string.Join(",", skus);
		LastQueriedSkus = skus == null ? null : (string[])skus.Clone();
		GoogleIABResult r = Result("queryInventory", arg, Bound ? null : "Billing service not bound.");
		if (r.Success)
			foreach (GooglePurchase p in s_owned)
				if (skus == null || Array.IndexOf(skus, p.productId) >= 0) r.Purchases.Add(p);
		LastQueryResult = r;
		Engine.Print("billing", "queryInventory " + arg + (r.Success ? " -> " + r.Purchases.Count + " owned" : " -> failed"));
	}

	public static void purchaseProduct(string sku)
	{
		string error = null;
		if (!Bound) error = "Billing service not bound.";
		else if (string.IsNullOrEmpty(sku)) error = "Item unavailable.";
		else if (FindOwned(sku) != null) error = "Item Already Owned.";
		else if (!TestPaysNextPurchase) error = "User canceled.";
		GoogleIABResult r = Result("purchaseProduct", sku, error);
		if (r.Success)
		{
			TestPaysNextPurchase = false;
			r.Purchase = MakePurchase(sku);
			s_owned.Add(r.Purchase);
		}
		LastPurchaseResult = r;
		Engine.Print("billing", "purchaseProduct " + sku + (r.Success ? " -> paid " + r.Purchase.orderId : " -> unpaid (" + error + ")"));
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase owned = FindOwned(sku);
		string error = !Bound ? "Billing service not bound." : owned == null ? "Item not owned." : null;
		GoogleIABResult r = Result("consumeProduct", sku, error);
		if (r.Success)
		{
			s_owned.Remove(owned);
			r.Purchase = owned;
		}
		LastConsumeResult = r;
		Engine.Print("billing", "consumeProduct " + sku + (r.Success ? " -> consumed" : " -> failed (" + error + ")"));
	}

	public static void unbindService()
	{
		Bound = false;
		Engine.Print("billing", "unbindService");
	}

	private static GoogleIABResult Result(string call, string arg, string error)
	{
		return new GoogleIABResult { Call = call, Argument = arg, Success = error == null, Error = error };
	}

	private static GooglePurchase FindOwned(string sku)
	{
		foreach (GooglePurchase p in s_owned) if (p.productId == sku) return p;
		return null;
	}

	private static GooglePurchase MakePurchase(string sku)
	{
		s_orders++;
		GooglePurchase p = new GooglePurchase
		{
			packageName = PackageName,
			orderId = "GPA.0000-0000-0000-" + s_orders.ToString("D5"),
			productId = sku,
			developerPayload = "",
			type = "inapp",
			purchaseTime = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds,
			purchaseState = GooglePurchase.GooglePurchaseState.Purchased,
		};
		p.purchaseToken = Hex(Hash(p.packageName + "/" + p.orderId + "/" + sku)).Substring(0, 24);
		p.originalJson = "{\"orderId\":\"" + p.orderId + "\",\"packageName\":\"" + p.packageName + "\",\"productId\":\"" + sku +
			"\",\"purchaseTime\":" + p.purchaseTime + ",\"purchaseState\":0,\"developerPayload\":\"\",\"purchaseToken\":\"" + p.purchaseToken + "\"}";
		// Not an RSA signature (there is no store key): a digest of the receipt, so that it changes with it.
		p.signature = Convert.ToBase64String(Hash(p.originalJson + PublicKey));
		return p;
	}

	private static byte[] Hash(string text)
	{
		using (SHA256 sha = SHA256.Create()) return sha.ComputeHash(Encoding.UTF8.GetBytes(text));
	}

	private static string Hex(byte[] bytes)
	{
		StringBuilder sb = new StringBuilder();
		foreach (byte b in bytes) sb.Append(b.ToString("x2"));
		return sb.ToString();
	}
}
