// State of a store transaction.
public enum StoreTransactionState
{
	Purchasing, Purchased, Failed, Refunded
}
