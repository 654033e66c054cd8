// Stand-in for the two failure-reason enums of UnityEngine.Purchasing.
namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason { PurchasingUnavailable }
	public enum PurchaseFailureReason { PurchasingUnavailable, DuplicateTransaction }
}
