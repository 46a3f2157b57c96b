// Stand-in for the Party Track SDK (Partytrack), the ad-conversion tracker the game tells about each paid purchase.
// Nothing is sent anywhere: the session start, each event and each payment are recorded and printed as "[partytrack] ...".
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Partytrack
{
	public sealed class Payment
	{
		public string ItemName;
		public int Quantity;
		public string Currency;
		public double Price;

		public override string ToString()
		{
			return ItemName + " x" + Quantity + " " + Price.ToString(CultureInfo.InvariantCulture) + " " + Currency;
		}
	}

	private static readonly List<Payment> s_payments = new List<Payment>();
	private static readonly List<string> s_events = new List<string>();
	public static bool Started { get; private set; }
	public static IList<string> Events { get { return s_events.AsReadOnly(); } }

	public static void start(int appId, string appKey)
	{
		Started = true;
		Engine.Print("partytrack", "start " + appId);
	}

	public static void sendEvent(string eventName)
	{
		s_events.Add(eventName);
		Engine.Print("partytrack", "event " + eventName);
	}

	public static IList<Payment> Payments { get { return s_payments.AsReadOnly(); } }

	public static void Reset() { s_payments.Clear(); s_events.Clear(); Started = false; }

	public static void sendPayment(string itemName, int quantity, string currency, double price)
	{
		Payment p = new Payment { ItemName = itemName, Quantity = quantity, Currency = currency, Price = price };
		s_payments.Add(p);
		Engine.Print("partytrack", "payment " + p);
	}
}
