// Stand-in for the Google Play billing plugin's GooglePurchase and GoogleSkuInfo (prices from a small table by the gold count in the sku).
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Prime31
{
	public class GooglePurchase
	{
		public enum GooglePurchaseState
		{
			Purchased,
			Cancelled,
			Refunded
		}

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

		public override string ToString()
		{
			return string.Format("<GooglePurchase> productId: {0}, orderId: {1}, state: {2}, payload: {3}", productId, orderId, purchaseState, developerPayload);
		}
	}

	public class GoogleSkuInfo
	{
		static readonly Dictionary<int, long> PriceMicros = new Dictionary<int, long>
		{
			{ 10, 990000 }, { 50, 4490000 }, { 100, 7990000 }, { 150, 10990000 }, { 200, 13990000 }, { 250, 16990000 }, { 500, 29990000 }, { 1000, 54990000 }
		};

		public string title;
		public string price;
		public string type;
		public string description;
		public string productId;
		public string priceCurrencyCode;
		public long priceAmountMicros;

		internal GoogleSkuInfo(string sku)
		{
			Match gold = Regex.Match(sku, @"(\d+)xgold");
			int amount = gold.Success ? int.Parse(gold.Groups[1].Value, CultureInfo.InvariantCulture) : 0;
			productId = sku;
			type = "inapp";
			title = gold.Success ? amount + " gold" : sku;
			description = title;
			priceCurrencyCode = "EUR";
			priceAmountMicros = PriceMicros.ContainsKey(amount) ? PriceMicros[amount] : 990000;
			price = "€" + (priceAmountMicros / 1000000m).ToString("0.00", CultureInfo.InvariantCulture);
		}

		public override string ToString()
		{
			return string.Format("<GoogleSkuInfo> productId: {0}, price: {1}", productId, price);
		}
	}
}
