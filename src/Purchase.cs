// A completed in-app purchase, as analytics reads it.
public class Purchase
{
	public string inAppId;
	public float amount;
	public string currencyIsoCode;
	public string receipt;
	public string cartType;
}
