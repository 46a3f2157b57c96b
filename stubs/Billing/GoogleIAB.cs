// Stand-in for Prime31's Google In-App Billing plug-in (GoogleIAB, GooglePurchase): the Play store's billing service.
// It answers unpaid: a purchase fails unless a test has set TestPaysNextPurchase, and only a paid purchase makes an
// owned item. It keeps the owned purchases (what queryInventory reports, until consumed). As the store works
// asynchronously, the answer to each call reaches the game through the event Answered at the end of the frame in which
// the call was made (Engine.Ticked); the game's GoogleIABEventListener subscribes to it. Each call prints
// "[billing] <call> <arg>", with the outcome where there is one.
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
	/// <summary>The billing response code: 0 when it succeeded (-1005 the user cancelled, 3 billing unavailable,
	/// 4 item unavailable, 7 item already owned, 8 item not owned).</summary>
	public int Response;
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
	// A store's order ids never repeat, not even from one run to the next.
	private static readonly string s_orderBase = (DateTime.UtcNow.Ticks / 10000).ToString();

	public static string PublicKey { get; private set; }
	public static bool Bound { get; private set; }
	public static bool AutoVerifySignatures { get; private set; }
	public static bool LoggingEnabled { get; private set; }
	/// <summary>Purchases paid and not yet consumed.</summary>
	public static IList<GooglePurchase> Owned { get { return s_owned.AsReadOnly(); } }

	/// <summary>The answer to each call, sent at the end of the frame in which the call was made.</summary>
	public static event Action<GoogleIABResult> Answered;
	private static readonly List<GoogleIABResult> s_answers = new List<GoogleIABResult>();

	/// <summary>Forgets everything: a fresh store account (for tests).</summary>
	public static void Reset()
	{
		TestPaysNextPurchase = false;
		SubscriptionsSupported = true;
		BillingSupported = true;
		s_owned.Clear();
		PublicKey = null;
		Bound = false;
		AutoVerifySignatures = false;
		LoggingEnabled = false;
		s_answers.Clear();
	}

	public static void init(string publicKey)
	{
		PublicKey = publicKey;
		Bound = BillingSupported;
		s_answers.Clear();		// a new connection: answers still due to the last one are lost
		Answer(Result("init", publicKey, BillingSupported ? 0 : 3, "Billing service unavailable on device."));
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
		GoogleIABResult r = Result("queryInventory", arg, Bound ? 0 : 3, "Billing service not bound.");
		if (r.Success)
			foreach (GooglePurchase p in s_owned)
				if (skus == null || Array.IndexOf(skus, p.productId) >= 0) r.Purchases.Add(p);
		Answer(r);
		Engine.Print("billing", "queryInventory " + arg + (r.Success ? " -> " + r.Purchases.Count + " owned" : " -> failed"));
	}

	public static void purchaseProduct(string sku)
	{
		GoogleIABResult r;
		if (!Bound) r = Result("purchaseProduct", sku, 3, "Billing service not bound.");
		else if (string.IsNullOrEmpty(sku)) r = Result("purchaseProduct", sku, 4, "Item unavailable.");
		else if (FindOwned(sku) != null) r = Result("purchaseProduct", sku, 7, "Item Already Owned.");
		else r = Result("purchaseProduct", sku, TestPaysNextPurchase ? 0 : -1005, "User canceled.");
		if (r.Success)
		{
			TestPaysNextPurchase = false;
			r.Purchase = MakePurchase(sku);
			s_owned.Add(r.Purchase);
		}
		Answer(r);
		Engine.Print("billing", "purchaseProduct " + sku + (r.Success ? " -> paid " + r.Purchase.orderId : " -> unpaid (" + r.Error + ")"));
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase owned = FindOwned(sku);
		GoogleIABResult r = !Bound ? Result("consumeProduct", sku, 3, "Billing service not bound.") : Result("consumeProduct", sku, owned == null ? 8 : 0, "Item not owned.");
		if (r.Success)
		{
			s_owned.Remove(owned);
			r.Purchase = owned;
		}
		Answer(r);
		Engine.Print("billing", "consumeProduct " + sku + (r.Success ? " -> consumed" : " -> failed (" + r.Error + ")"));
	}

	public static void unbindService()
	{
		Bound = false;
		Engine.Print("billing", "unbindService");
	}

	// The error text is kept only when the response is not 0.
	private static GoogleIABResult Result(string call, string arg, int response, string error)
	{
		return new GoogleIABResult { Call = call, Argument = arg, Response = response, Success = response == 0, Error = response == 0 ? null : error };
	}

	private static void Answer(GoogleIABResult r)
	{
		s_answers.Add(r);
		Engine.Ticked -= Deliver;		// Engine.Reset forgets the handler: add it once again
		Engine.Ticked += Deliver;
	}

	private static void Deliver()
	{
		Engine.Ticked -= Deliver;
		GoogleIABResult[] answers = s_answers.ToArray();
		s_answers.Clear();
		if (Answered != null)
			foreach (GoogleIABResult r in answers) Answered(r);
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
			orderId = "GPA." + s_orderBase + "-" + s_orders.ToString("D5"),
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
