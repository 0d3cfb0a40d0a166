/*
 * Declares the iOS purchase manager, which keeps PurchaseManager's empty default operations.
 */
using UnityEngine;

using Prime31;

public class IOSInApps : PurchaseManager
{	
}
