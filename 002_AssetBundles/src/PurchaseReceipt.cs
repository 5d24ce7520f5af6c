using System.Runtime.InteropServices;

// The credential that the native Sign in with Apple side hands back.
[StructLayout(LayoutKind.Sequential)]
public struct PurchaseReceipt
{
	public string ReceiptData;
	public string TransactionId;
	public string ProductId;
	public string StoreName;
	public string Authenticity;
	public string Signature;
}
