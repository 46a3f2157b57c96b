// Stand-in for Prime31's Google In-App Billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo): the
// Play store's billing service. It answers unpaid: a purchase fails unless a test has set TestPaysNextPurchase, and only
// a paid purchase makes an owned item. It keeps the owned purchases (what queryInventory reports, until consumed). As the
// store works asynchronously, the answer to each call reaches the game through the events of GoogleIABManager at the end
// of the frame in which the call was made (Engine.Ticked); the game's GoogleIABEventListener subscribes to them. Each
// call prints "[billing] <call> <arg>", with the outcome where there is one.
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

// Prime31's GoogleIABManager: the plug-in's answers, as its static events (only those the game subscribes to).
public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	private static readonly List<Action> s_due = new List<Action>();

	// Each answer is raised at the end of the frame in which its call was made; error null: the call succeeded.
	internal static void Init(string error)
	{
		Later(() =>
		{
			if (error != null) Raise(billingNotSupportedEvent, error);
			else if (billingSupportedEvent != null) billingSupportedEvent();
		});
	}

	internal static void Query(List<GooglePurchase> owned, string error)
	{
		Later(() =>
		{
			if (error != null) Raise(queryInventoryFailedEvent, error);
			else if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(owned, new List<GoogleSkuInfo>());
		});
	}

	internal static void Purchase(GooglePurchase p, string error)
	{
		Later(() => { if (error != null) Raise(purchaseFailedEvent, error); else Raise(purchaseSucceededEvent, p); });
	}

	internal static void Consume(GooglePurchase p, string error)
	{
		Later(() => { if (error != null) Raise(consumePurchaseFailedEvent, error); else Raise(consumePurchaseSucceededEvent, p); });
	}

	/// <summary>Forgets the answers still due (a new connection, or a test's reset).</summary>
	internal static void Forget() { s_due.Clear(); }

	private static void Raise<T>(Action<T> e, T arg) { if (e != null) e(arg); }

	private static void Later(Action answer)
	{
		s_due.Add(answer);
		Engine.Ticked -= Deliver;		// Engine.Reset forgets the handler: add it once again
		Engine.Ticked += Deliver;
	}

	private static void Deliver()
	{
		Engine.Ticked -= Deliver;
		Action[] due = s_due.ToArray();
		s_due.Clear();
		foreach (Action a in due) a();
	}
}

// Prime31's GoogleSkuInfo: the store's details of a sku (the game reads none of them).
public class GoogleSkuInfo { }

public static class GoogleIAB
{
	/// <summary>Only a test sets this: the next purchaseProduct is paid (then it turns false again).</summary>
	public static bool TestPaysNextPurchase;
	/// <summary>Whether init finds billing supported on this phone.</summary>
	public static bool BillingSupported = true;
	public static string PackageName = "com.chip.daisy";
	// A failure's text is IabHelper's IabResult message: "<message> (response: <code>:<description>)".
	private const string Unavailable = "Billing service unavailable on device. (response: 3:Billing Unavailable)";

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

	/// <summary>Forgets everything: a fresh store account (for tests).</summary>
	public static void Reset()
	{
		TestPaysNextPurchase = false;
		BillingSupported = true;
		s_owned.Clear();
		PublicKey = null;
		Bound = false;
		AutoVerifySignatures = false;
		LoggingEnabled = false;
		GoogleIABManager.Forget();
	}

	public static void init(string publicKey)
	{
		PublicKey = publicKey;
		Bound = BillingSupported;
		GoogleIABManager.Forget();		// a new connection: answers still due to the last one are lost
		GoogleIABManager.Init(Bound ? null : Unavailable);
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

	/// <summary>False while billing is not set up (this phone's store supports subscriptions once it is).</summary>
	public static bool areSubscriptionsSupported() { return Bound; }

	public static void queryInventory(string[] skus)
	{
		string arg = skus == null ? "" : string.Join(",", skus);
		List<GooglePurchase> owned = new List<GooglePurchase>();
		foreach (GooglePurchase p in s_owned)
			if (skus == null || Array.IndexOf(skus, p.productId) >= 0) owned.Add(p);
		GoogleIABManager.Query(owned, Bound ? null : Unavailable);
		Engine.Print("billing", "queryInventory " + arg + (Bound ? " -> " + owned.Count + " owned" : " -> failed"));
	}

	public static void purchaseProduct(string sku)
	{
		string error = null;
		if (!Bound) error = Unavailable;
		else if (string.IsNullOrEmpty(sku)) error = "Unable to buy item (response: 4:Item unavailable)";
		else if (FindOwned(sku) != null) error = "Unable to buy item (response: 7:Item Already Owned)";
		else if (!TestPaysNextPurchase) error = "User canceled. (response: -1005:User cancelled)";
		GooglePurchase p = null;
		if (error == null)
		{
			TestPaysNextPurchase = false;
			p = MakePurchase(sku);
			s_owned.Add(p);
		}
		GoogleIABManager.Purchase(p, error);
		Engine.Print("billing", "purchaseProduct " + sku + (error == null ? " -> paid " + p.orderId : " -> unpaid (" + error + ")"));
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase owned = FindOwned(sku);
		string error = !Bound ? Unavailable : owned == null ? "Error consuming sku " + sku + " (response: 8:Item not owned)" : null;
		if (error == null) s_owned.Remove(owned);
		GoogleIABManager.Consume(owned, error);
		Engine.Print("billing", "consumeProduct " + sku + (error == null ? " -> consumed" : " -> failed (" + error + ")"));
	}

	public static void unbindService()
	{
		Bound = false;
		Engine.Print("billing", "unbindService");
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
