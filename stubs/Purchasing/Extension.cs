// Stand-in of Unity IAP (UnityEngine.Purchasing.Extension): the failure description and the transaction history extension.
namespace UnityEngine.Purchasing.Extension
{
    /// <summary>
    /// Only one value here, while Unity IAP lists many store-specific codes.
    /// </summary>
    public enum StoreSpecificPurchaseErrorCode { Unknown }

    public class PurchaseFailureDescription
    {
        public string productId { get; }
        public PurchaseFailureReason reason { get; }
        public string message { get; }
        internal PurchaseFailureDescription(string productId, PurchaseFailureReason reason, string message) { this.productId = productId; this.reason = reason; this.message = message; }
    }

    public interface ITransactionHistoryExtensions
    {
        StoreSpecificPurchaseErrorCode GetLastStoreSpecificPurchaseErrorCode();
        PurchaseFailureDescription GetLastPurchaseFailureDescription();
    }
}
