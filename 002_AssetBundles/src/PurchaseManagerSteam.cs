/*
 * Runs in-app purchases for a Steam build through Unity Purchasing and a game backend, driven by
 * named events on EventDispatcher. StartPurchase asks for a Steam transaction, and ProcessPurchase
 * queues each bought product once, by transaction id, in pendingPurchases. The
 * ValidatePendingProducts coroutine sends queued purchases to BackendOperationsManager one at a
 * time. The backend result events mark the in-progress entry until the coroutine stops and sets
 * the overall state. The lists are created by InitializeUnityPurchasing, so it must run before any
 * purchase or validation code touches them.
 */
using JetBrains.Annotations;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using Unity.Services.Core;
using Unity.Services.Core.Environments;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Implements IDetailedStoreListener so that UnityPurchasing.Initialize can call back into it with
/// the result of initialization and with purchase events.
/// </summary>
public class PurchaseManagerSteam : MonoBehaviour, IDetailedStoreListener 
{
	/// <summary>
	/// Event names the backend dispatches after trying to start a Steam transaction; OnEnable
	/// registers one handler under each and OnDisable removes it.
	/// </summary>
	public const string onBackendInitiateSteamTransactionSuccess = "OnBackendInitiateSteamTransactionSuccess";
	public const string onBackendInitiateSteamTransactionFailed = "OnBackendInitiateSteamTransactionFailed";
	public const string onBackendInitiateSteamTransactionException = "OnBackendInitiateSteamTransactionException";

	/// <summary>
	/// Last reason passed to OnPurchaseFailed(PurchaseFailureReason); GetPurchaseFailedReason reads
	/// it back.
	/// </summary>
	private PurchaseFailureReason purchaseFailedReason;
	/// <summary>
	/// Overall manager state; it changes only through SetState, and only when IsInitialized reports
	/// true.
	/// </summary>
	private PurchaseState managerState;

	/// <summary>
	/// Set by OnInitialized and cleared by OnInitializeFailed; Initialize starts Unity Purchasing
	/// only while this is null.
	/// </summary>
	private IStoreController storeController;          

	/// <summary>
	/// Purchases awaiting backend validation; the result handlers update the first entry marked
	/// ValidateInProgress, so the coroutine marks one entry at a time.
	/// </summary>
	private List<PurchaseDetails> pendingPurchases;         
	/// <summary>
	/// Static, so it is shared by every instance; StartPurchase clears it and
	/// InitializeUnityPurchasing replaces it.
	/// </summary>
	private static List<PurchaseDetails> validatedPurchases;

	/// <summary>
	/// Cached by the Instance property and cleared in OnDestroy.
	/// </summary>
	private static PurchaseManagerSteam instance;
	

	/*********************************************************************************************************
	Must-have methods - these are obligatory to implement
	 *********************************************************************************************************/

	public void OnPurchaseFailed(Product product, PurchaseFailureDescription failureDescription)
	{
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;

		AppUtilities.IgnoreMessageA("PurchaseManagerSteam.OnInitialized() success.");
	}

	public void OnInitializeFailed(InitializationFailureReason error) 
	{
		// Passes a null message so that only the error code is logged.
		OnInitializeFailed(error, null);
	}

	public void OnInitializeFailed(InitializationFailureReason error, string message)
	{
		// Leaving the controller null lets a later Initialize call try again.
		storeController = null;

		string text = "PurchaseManagerSteam.OnInitializeFailed(), error - " + error.ToString();

		if (message != null)
		{
			text = text + ", message - " + message;
		}

		Debug.LogError(text);
	}

	// Marks the purchase currently being validated as failed with an exception
	// and hides the blocking popup.
	public void OnBackendValidateTransactionException()
	{
		// ValidatePendingProducts marks one entry ValidateInProgress before each backend request,
		// so the first match is the purchase this result is for; break leaves any later entries
		// alone.
		for (int i = 0; i < pendingPurchases.Count; i++)
		{
			if (pendingPurchases[i].State == ValidationState.ValidateInProgress)
			{
				// The waiting coroutine sees ValidateException on its next pass and stops
				// validating.
				pendingPurchases[i].State = ValidationState.ValidateException;
				break;
			}
		}

		CommonUserInterface.Instance.HideGenericPopupNoButtons();

		Debug.LogError("PurchaseManagerSteam.OnBackendValidateTransactionException().");
	}

	// Marks the purchase currently being validated as failed
	// and hides the blocking popup.
	public void OnBackendValidateTransactionFailed()
	{
		for (int i = 0; i < pendingPurchases.Count; i++)
		{
			if (pendingPurchases[i].State == ValidationState.ValidateInProgress)
			{
				// ValidateFailed likewise makes the coroutine stop at its next pass.
				pendingPurchases[i].State = ValidationState.ValidateFailed;
				break;
			}
		}

		CommonUserInterface.Instance.HideGenericPopupNoButtons();

		Debug.LogError("PurchaseManagerSteam.OnBackendValidateTransactionFailed().");
	}

	// Validates that the manager is ready for a purchase.
	// Initiates a Steam transaction for the given product.
	public void StartPurchase(string productId)
	{
		// Runs before any check, so even a rejected start empties the validated list.
		validatedPurchases.Clear ();
		
		if(!IsInitialized())
		{
			EventDispatcher.Instance.Dispatch("OnPurchasingNotInitialized", 0f);

			Debug.LogError("PurchaseManagerSteam.StartPurchase(). Not initialized.");
			return;
		}

		// Both sides read managerState; GetState is only a getter for it.
		if (managerState == PurchaseState.PurchaseInProgress || GetState() == PurchaseState.ValidateInProgress)
		{
			Debug.LogError("PurchaseManagerSteam.StartPurchase(). A purchase or validation is in progress. Aborting.");
			return;
		}

		// Pending purchases do not block a new one; it is appended later by ProcessPurchase.
		if (pendingPurchases.Count != 0)
		{
			Debug.LogError("PurchaseManagerSteam.StartPurchase(). Warning, there are waiting purchases to be validated, one more will be added to the list.");
		}

		AppUtilities.IgnoreMessageA("PurchaseManagerSteam.StartPurchase(). Start purchase " + productId);

		// The state is set before the transaction request so that a repeated StartPurchase call is
		// turned away by the check above.
		SetState(PurchaseState.PurchaseInProgress);

		InitiateSteamTransaction(productId);
	}


	/*********************************************************************************************************
		Optional methods.
	 *********************************************************************************************************/

	public PurchaseProcessingResult ProcessPurchase([NotNull] PurchaseEventArgs eventArgs)
	{	
		// Returning Pending keeps the Unity Purchasing transaction open instead of finishing it.
		return PurchaseProcessingResult.Pending;
	}

	// Called when a purchase has been successful.
	// Creates an instance of PurchaseDetails and puts it in the list containing purchases pending validation.
	public PurchaseProcessingResult ProcessPurchase([NotNull] LocalizationPayloadBuilder product)
	{
		SetState(PurchaseState.ValidatePending);

		// Check whether it has already been added to the list of pending purchases.
		bool found = false;
		
		// A repeated callback for the same transaction id does not add it twice. For example, two
		// calls whose PrimaryText is "A" leave one entry for "A".
		for (int i = 0; i < pendingPurchases.Count; i++)
		{
			if (pendingPurchases[i].GetTransactionId8().Equals(product.PrimaryText))
			{
				found = true;
				break;
			}
		}

		if (!found)
		{
			// Add to list of pending purchases.
			PurchaseDetails purchase = new PurchaseDetails();
			purchase.SetFallbackInfo12(product);

			pendingPurchases.Add(purchase);
		}
		
		AppUtilities.IgnoreMessageA("PurchaseManagerSteam.ProcessPurchase() completed. Waiting for validation.");

		// Dispatched for duplicates too; here success means the purchase was received, not that it
		// was validated.
		EventDispatcher.Instance.Dispatch("OnPurchaseSuccess", 0f);

		return PurchaseProcessingResult.Pending;
	}

	// Marks the purchase currently being validated as successful,
	// adds it to the validated purchases and completes it.
	public void OnBackendValidateTransactionSuccess()
	{
		for (int i = 0; i < pendingPurchases.Count; i++)
		{
			if (pendingPurchases[i].State == ValidationState.ValidateInProgress)
			{
				// The object payload held by EventDispatcher is stored as the purchase's
				// JsonPayload.
				pendingPurchases[i].JsonPayload = EventDispatcher.Instance.GetObjectPayload();
				pendingPurchases[i].State = ValidationState.ValidateSuccess;

				// The entry stays in pendingPurchases as well; the coroutine removes successful
				// entries only when it stops.
				validatedPurchases.Add (pendingPurchases [i]);
				
				CompletePurchase(pendingPurchases[i].GetFallbackInfo7());

				break;
			}
		}

		AppUtilities.IgnoreMessageA("PurchaseManagerSteam.OnBackendValidateTransactionSuccess().");
	}

	/// <summary>
	/// If initialized, it only logs the confirmation and hides the generic popup; storeController
	/// is not called here.
	/// </summary>
	public void CompletePurchase([NotNull] LocalizationPayloadBuilder product)
	{
		if (!IsInitialized())
		{
			Debug.LogError("PurchaseManagerSteam.CompletePurchase(). Not initialized.");
			return;
		}

		AppUtilities.IgnoreMessageA("PurchaseManagerSteam.CompletePurchase(). Pending product purchase confirmed.");

		CommonUserInterface.Instance.HideGenericPopupNoButtons();
	}

	public void RestorePurchases()
	{
	}
	


	/*********************************************************************************************************
		Other methods.
	 *********************************************************************************************************/

	private void Awake()
    {
		// Unity Gaming Services start asynchronously, and DontDestroyOnLoad keeps this manager
		// alive across scene loads.
		InitializeGamingServices(OnSuccessInitializeGamingServices, OnErrorInitializeGamingServices);

		DontDestroyOnLoad(gameObject);
	}

	private void OnEnable()
	{
		// The three validation names are the same strings that ValidatePendingProducts passes to
		// RequestProcessTransaction, which routes backend replies to these handlers.
		EventDispatcher.Instance.RegisterListener(onBackendInitiateSteamTransactionSuccess, new UnityAction(OnBackendInitiateSteamTransactionSuccess));
		EventDispatcher.Instance.RegisterListener(onBackendInitiateSteamTransactionFailed, new UnityAction(OnBackendInitiateSteamTransactionFailed));
		EventDispatcher.Instance.RegisterListener(onBackendInitiateSteamTransactionException, new UnityAction(OnBackendInitiateSteamTransactionException));
		EventDispatcher.Instance.RegisterListener("OnBackendValidateTransactionSuccess", new UnityAction(OnBackendValidateTransactionSuccess));
		EventDispatcher.Instance.RegisterListener("OnBackendValidateTransactionFailed", new UnityAction(OnBackendValidateTransactionFailed));
		EventDispatcher.Instance.RegisterListener("OnBackendValidateTransactionException", new UnityAction(OnBackendValidateTransactionException));
	}

	private void OnDisable()
	{
		// After OnApplicationQuit has set AppManager.isQuitting, unregistering is skipped.
		if (AppManager.isQuitting)
		{
			return;
		}

		// A new UnityAction built from the same method on the same object is equal to the
		// registered one under .NET delegate equality.
		EventDispatcher.Instance.UnregisterHandler(onBackendInitiateSteamTransactionSuccess, new UnityAction(OnBackendInitiateSteamTransactionSuccess));
		EventDispatcher.Instance.UnregisterHandler(onBackendInitiateSteamTransactionFailed, new UnityAction(OnBackendInitiateSteamTransactionFailed));
		EventDispatcher.Instance.UnregisterHandler(onBackendInitiateSteamTransactionException, new UnityAction(OnBackendInitiateSteamTransactionException));
		EventDispatcher.Instance.UnregisterHandler("OnBackendValidateTransactionSuccess", new UnityAction(OnBackendValidateTransactionSuccess));
		EventDispatcher.Instance.UnregisterHandler("OnBackendValidateTransactionFailed", new UnityAction(OnBackendValidateTransactionFailed));
		EventDispatcher.Instance.UnregisterHandler("OnBackendValidateTransactionException", new UnityAction(OnBackendValidateTransactionException));
	}

	private void OnDestroy()
	{
		// Only the cached object clears the reference, so destroying a second copy keeps the
		// cached one.
		if (instance == this)
		{
			instance = null;
		}
	}

	private void OnApplicationQuit()
	{
		AppManager.isQuitting = true;
	}

	private void OnBackendInitiateSteamTransactionSuccess()
	{
		AppUtilities.DiscardNoticeJ(onBackendInitiateSteamTransactionSuccess);
	}

	private void OnBackendInitiateSteamTransactionFailed()
	{
		AppUtilities.DiscardNoticeJ(onBackendInitiateSteamTransactionFailed);

		// Both the failed and the exception route report PurchaseFailureReason.Unknown.
		OnPurchaseFailed(PurchaseFailureReason.Unknown);
	}

	private void OnBackendInitiateSteamTransactionException()
	{
		AppUtilities.DiscardNoticeJ(onBackendInitiateSteamTransactionException);

		OnPurchaseFailed(PurchaseFailureReason.Unknown);
	}

	// Saves the failure reason and sends the OnPurchaseFailed event.
	public void OnPurchaseFailed(PurchaseFailureReason failureReason)
	{
		SetState(PurchaseState.PurchaseFailed);

		purchaseFailedReason = failureReason;

		Debug.LogError("PurchaseManagerSteam.OnPurchaseFailed(), reason - " + purchaseFailedReason.ToString());

		// Listeners read the reason through GetPurchaseFailedReason after this event.
		EventDispatcher.Instance.Dispatch("OnPurchaseFailed", 0f);

		CommonUserInterface.Instance.HideGenericPopupNoButtons();
	}

	public void InitializeSteamPurchasing()
	{
	}

	private void InitiateSteamTransaction(string productId)
	{
	}

	public void Initialize()
	{
		// After a failed initialization storeController is null again, so this call retries.
		if (storeController == null)
		{
			InitializeUnityPurchasing();
		}
	}

	public void InitializeUnityPurchasing()
	{
		// Gaming Services are started again without waiting for them, and Unity Purchasing setup
		// below goes ahead at once.
		if (UnityServices.State == ServicesInitializationState.Uninitialized)
		{
			Debug.LogError("PurchaseManagerSteam.Initialize() - Unity Gaming Services not initialized.");

			InitializeGamingServices(OnSuccessInitializeGamingServices, OnErrorInitializeGamingServices);
		}

		// Both lists are replaced on every call, which drops earlier pending and validated
		// purchases.
		pendingPurchases = new List<PurchaseDetails>();
		validatedPurchases = new List<PurchaseDetails>();

		// Returning here skips UnityPurchasing.Initialize, so storeController stays null.
		if (!ItemCatalog.Instance.HasItems())
		{
			Debug.LogError("PurchaseManagerSteam.Initialize(). Trying to initialize PurchaseManagerSteam, but no products are defined.");
			return;
		}

		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Each catalog item is registered with its Title as the product id; GetProductData later
		// matches that id against definition.id.
		for (int i = 0; i < ItemCatalog.Instance.GetUnsortedItems().Count; i++)
		{
			builder.AddProduct(ItemCatalog.Instance.GetUnsortedItems()[i].Title, ItemCatalog.Instance.GetUnsortedItems()[i].ProductKind);
		}

		// The result comes back through OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}

	private void InitializeGamingServices(Action onSuccess, Action<string> onError)
	{
		try
		{
			InitializationOptions options = new InitializationOptions().SetEnvironmentName("production");

			// ContinueWith without options runs onSuccess when the task ends, whether it
			// completed, faulted or was cancelled; the catch sees only exceptions thrown
			// synchronously.
			UnityServices.InitializeAsync(options).ContinueWith(task => onSuccess());
		}
		catch (Exception exception)
		{
			onError(exception.Message);
		}
	}

	private void OnSuccessInitializeGamingServices()
	{
		Debug.Log("PurchaseManagerSteam.OnSuccessInitializeGamingServices()!");
	}

	private void OnErrorInitializeGamingServices(string error)
	{
		Debug.LogError("PurchaseManagerSteam.OnErrorInitializeGamingServices(), error - " + error);
	}

	/// <summary>
	/// SetState, StartPurchase, CompletePurchase, GetProductData and ValidatePendingProducts all
	/// check this first.
	/// </summary>
	public bool IsInitialized()
	{
		return false;
	}

	public PurchaseState GetState()
	{
		return managerState;
	}

	public void SetState(PurchaseState state)
	{
		// When not initialized, managerState keeps its old value.
		if (!IsInitialized())
		{
			Debug.LogError("PurchaseManagerSteam.SetState(). Not initialized.");
			return;
		}

		managerState = state;

		AppUtilities.IgnoreMessageA("PurchaseManagerSteam.SetState(). Changing manager state to:" + managerState.ToString());
	}

	public Product GetProductData(string productId)
	{
		if (!IsInitialized())
		{
			Debug.LogError("PurchaseManagerSteam.GetProductData(). Not initialized.");
			return null;
		}

		// Returns the first product whose id matches and that can be bought, or null if none does.
		foreach (Product product in storeController.products.all)
		{
			if (product.definition.id.Equals(productId) && product.availableToPurchase)
			{
				return product;
			}
		}

		return null;
	}

	public List<PurchaseDetails> GetValidatedPurchases()
    {
		// The live static list is returned, so callers see later adds and clears.
		return validatedPurchases;
	}

	/// <summary>
	/// A coroutine that walks pendingPurchases by index. An Idle entry is marked in progress and
	/// sent to the backend, and later passes wait frame by frame for a handler to change its state.
	/// A success moves to the next entry. A failure, an exception or the last success stops the
	/// walk. Successes are then removed, the overall state is set, and the remaining entries are
	/// reset to Idle.
	/// </summary>
	public System.Collections.IEnumerator ValidatePendingProducts()
	{
		if (!IsInitialized())
		{
			Debug.LogError("PurchaseManagerSteam.ValidatePendingProducts(). Not initialized.");

			EventDispatcher.Instance.Dispatch("OnValidatePendingProcessed", 0f);
			yield break;
		}

		SetState(PurchaseState.ValidateInProgress);

		int index = 0;
		bool exit = false;

		while (index < pendingPurchases.Count) 
		{
			// An Idle entry skips the switch and gets its request sent further down in the same
			// pass.
			if (pendingPurchases[index].State != ValidationState.Idle)
			{
				switch(pendingPurchases[index].State) 
				{
					case ValidationState.ValidateSuccess:
						// Moves to the next entry; when that passes the last one, every entry has
						// succeeded and the walk stops.
						if(++index >= pendingPurchases.Count)
						{
							exit = true;
						}

						break;

					case ValidationState.ValidateException:
						exit = true;
						break;

					case ValidationState.ValidateFailed:
						exit = true;
						break;

					// The default case covers ValidateInProgress and waits one extra frame on top
					// of the wait below.
					default:
						yield return null;
						break;
				}
			}

			// Yielding each pass lets the backend handlers run between checks.
			yield return null;

			if (exit)
            {
				// Remove all purchases that were validated successfully.
				bool removed = true;

				// The scan starts over after each RemoveAt, because removing shifts the later
				// indices.
				while (removed)
				{
					removed = false;

					for (int i = 0; i < pendingPurchases.Count; i++)
					{
						if (pendingPurchases[i].State == ValidationState.ValidateSuccess)
						{
							pendingPurchases.RemoveAt(i);
							removed = true;
							break;
						}
					}
				}

				if (pendingPurchases.Count == 0)
				{
					SetState(PurchaseState.ValidateSuccess);
				}
				else
				{
					// The first failed or exception entry in list order decides the state. For
					// example, [Failed, Exception] gives ValidateFailed.
					for (int i = 0; i < pendingPurchases.Count; i++)
					{
						if (pendingPurchases[i].State == ValidationState.ValidateException)
						{
							SetState(PurchaseState.ValidateException);
							break;
						}

						if (pendingPurchases[i].State == ValidationState.ValidateFailed)
						{
							SetState(PurchaseState.ValidateFailed);
							break;
						}
					}
				}

				// Remaining purchases will be validated again next time.
				for (int i = 0; i < pendingPurchases.Count; i++)
				{
					// With every remaining entry back to Idle, the next run sends it again.
					pendingPurchases[i].State = ValidationState.Idle;
				}

				break;
            }

			if (pendingPurchases[index].State == ValidationState.Idle)
			{
				pendingPurchases[index].State = ValidationState.ValidateInProgress;

				// When IsReceiptOrNoProduct2 is false, an empty receipt is sent with the
				// store-specific id.
				if(pendingPurchases[index].IsReceiptOrNoProduct2())
				{
					BackendOperationsManager.Instance.RequestProcessTransaction(pendingPurchases[index].GetReceipt6(), pendingPurchases[index].GetStoreSpecificId(), "OnBackendValidateTransactionSuccess", "OnBackendValidateTransactionFailed", "OnBackendValidateTransactionException");
				}
				else
				{
					BackendOperationsManager.Instance.RequestProcessTransaction("", pendingPurchases[index].GetStoreSpecificId(), "OnBackendValidateTransactionSuccess", "OnBackendValidateTransactionFailed", "OnBackendValidateTransactionException");

					Debug.LogError("PurchaseManagerSteam.ValidatePendingProducts() - no receipt found.");
				}
			}
		}

		// Dispatched whichever way the walk ended; the not-initialized path dispatches it too.
		EventDispatcher.Instance.Dispatch("OnValidatePendingProcessed", 0f);
	}

	public PurchaseFailureReason GetPurchaseFailedReason()
    {
		return purchaseFailedReason;
	}

	public static bool InstanceInitialized()
    {
        // Unlike Instance, this neither searches the scene nor initializes anything.
        if (instance == null)
        {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Searches the scene only while nothing is cached, and calls Initialize on a newly found
	/// manager that is not ready; Initialize itself does nothing once a controller is stored.
	/// </summary>
	public static PurchaseManagerSteam Instance 
	{
		get 
		{
			if (instance == null) 
			{
				instance = FindObjectOfType(typeof(PurchaseManagerSteam)) as PurchaseManagerSteam;

				if (instance == null) 
				{
					Debug.LogError("PurchaseManagerSteam.Instance() - there needs to be one active PurchaseManagerSteam script on a GameObject in your scene.");
				}
                else
                {
					if (!instance.IsInitialized())
                    {
						instance.Initialize();
                    }
                }
			}

			return instance;
		}
	}
}
