/*
 * Declares the store operations a handler offers, from setup through purchase and restore to
 * state, failure reason, validated purchases and Product lookup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;

// The store handler that PurchaseManagerBridge hands out.
public interface IPurchasingService
{
	void Initialize();
	bool IsInitialized();
	void StartPurchase(string productId);
	void RestorePurchases();
	PurchaseState GetState();
	PurchaseFailureReason GetPurchaseFailedReason();
	List<PurchaseDetails> GetValidatedPurchases();
	IEnumerator ValidatePendingProducts();
	Product GetProductData(string productId);
}
