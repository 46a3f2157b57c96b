// Stand-in for the Party Track SDK (Partytrack), the ad-conversion tracker the game tells about each paid purchase.
// Nothing is sent anywhere: each payment is recorded in Payments and printed as "[partytrack] payment ...".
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

	public static IList<Payment> Payments { get { return s_payments.AsReadOnly(); } }

	public static void Reset() { s_payments.Clear(); }

	public static void sendPayment(string itemName, int quantity, string currency, double price)
	{
		Payment p = new Payment { ItemName = itemName, Quantity = quantity, Currency = currency, Price = price };
		s_payments.Add(p);
		Engine.Print("partytrack", "payment " + p);
	}
}
