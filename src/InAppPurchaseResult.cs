// Outcome of an in-app purchase.
public enum InAppPurchaseResult
{
	SUCCESS, DEFERRED, FAILED, CANCELLED
}
