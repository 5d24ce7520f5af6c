/*
 * Wraps Unity IAP as a scene singleton. It starts Unity Gaming Services, registers the catalog
 * products with Unity Purchasing, and starts purchases and restores. Store callbacks such as
 * ProcessPurchase, OnPurchaseFailed and OnInitialized write into pendingPurchases and the shared
 * state field, and report outcomes through EventDispatcher event names. The
 * ValidatePendingProducts coroutine walks the pending list one entry at a time and asks
 * BackendOperationsManager to validate it. It then waits for the backend handlers registered in
 * OnEnable to move that entry's ValidationState. Initialize must run before most calls, because it
 * creates both lists and leads to OnInitialized supplying the store controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using DG.Tweening;
using Unity.Services.Core;
using Unity.Services.Core.Environments;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using System.Linq;
using UnityEngine.Events;

public class PurchaseManagerUnity : MonoBehaviour, IStoreListener, IDetailedStoreListener, IPurchasingService
{
	/// <summary>
	/// Last reason recorded by the purchase-failure handlers. GetFailureReason and
	/// GetPurchaseFailedReason both return it.
	/// </summary>
	private PurchaseFailureReason purchaseFailureReason;
	/// <summary>
	/// Written only through SetState or SetPurchaseState, and both ignore writes until a store
	/// controller exists.
	/// </summary>
	private PurchaseState state;
	/// <summary>
	/// Its non-null value is the single test behind IsInitialized, HasStoreController and
	/// IsStoreReady. OnInitialized and SetStoreControllerAndExtensions set it, and
	/// OnInitializeFailed clears it.
	/// </summary>
	private IStoreController storeController;
	private ITransactionHistoryExtensions transactionHistoryExtensions;
	private IAppleExtensions appleExtensions;
	private IGooglePlayStoreExtensions googlePlayStoreExtensions;
	/// <summary>
	/// Store transactions queued for backend validation. The list is created in Initialize, so
	/// every method that reads it needs Initialize to have run first.
	/// </summary>
	private List<PurchaseDetails> pendingPurchases;
	/// <summary>
	/// Static, so it is shared by every instance. Initialize replaces it, and the purchase and
	/// restore entry points clear it.
	/// </summary>
	private static List<PurchaseDetails> validatedPurchases;
	private static PurchaseManagerUnity instance;
	/// <summary>
	/// WaitForRestoreResult reads this after its delay to tell whether a restore delivered any
	/// product through ProcessPurchase.
	/// </summary>
	private bool hasProcessedPurchase;
	public PurchaseFailureReason GetFailureReason()
	{
		return purchaseFailureReason;
	}
	/// <summary>
	/// Marks only the first Idle entry as ValidateSuccess, without any backend call. With [Success,
	/// Idle, Idle], only index 1 changes, and ValidatePendingProducts then treats it like a
	/// backend-confirmed entry.
	/// </summary>
	public void MarkFirstIdlePurchase()
	{
		for (int i = 0; i < pendingPurchases.Count; i++)
		{
			if (pendingPurchases[i].State == ValidationState.Idle)
			{
				pendingPurchases[i].State = ValidationState.ValidateSuccess;
				break;
			}
		}
		Debug.LogError("Payload");
	}
	/// <summary>
	/// Called by Unity IAP for each purchased or restored product. It queues the product once per
	/// transaction ID, so a transaction delivered again is not added twice. It returns Pending, so
	/// the store keeps the transaction open until CompletePurchase confirms it after backend
	/// validation.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvent)
	{
		// Tells WaitForRestoreResult that a restore did return at least one product.
		hasProcessedPurchase = true;
		SetState(PurchaseState.ValidatePending);
		bool alreadyPending = false;
		for (int i = 0; i < pendingPurchases.Count; i++)
		{
			if (pendingPurchases[i].GetTransactionId8().Equals(purchaseEvent.purchasedProduct.transactionID))
			{
				alreadyPending = true;
				break;
			}
		}
		if (!alreadyPending)
		{
			PurchaseDetails purchase = new PurchaseDetails();
			purchase.SetProduct15(purchaseEvent.purchasedProduct);
			pendingPurchases.Add(purchase);
		}
		// The receipt is only logged here. ValidatePendingProducts reads it from the queued entry
		// and sends it to the backend.
		if (purchaseEvent.purchasedProduct.hasReceipt)
		{
			AppUtilities.IgnoreMessageA("PurchaseManagerUnity.ProcessPurchase() receipt:" + purchaseEvent.purchasedProduct.receipt);
			AppUtilities.IgnoreMessageA("PurchaseManagerUnity.ProcessPurchase() completed. Waiting for validation.");
		}
		else
		{
			Debug.LogError("PurchaseManagerUnity.ProcessPurchase() - no receipt found.");
		}
		// Dispatched whether or not a receipt was present.
		EventDispatcher.Instance.Dispatch("OnPurchaseSuccess", 0f);
		return PurchaseProcessingResult.Pending;
	}
	public bool HasStoreController()
	{
		return storeController != null;
	}
	/// <summary>
	/// Starts Unity Gaming Services in the "production" environment. The continuation calls
	/// onSuccess once the task ends, without checking whether it faulted. The catch only sees
	/// exceptions thrown synchronously by InitializeAsync.
	/// </summary>
	private void InitializeGamingServices(Action onSuccess, Action<string> onError)
	{
		InitializationOptions options = new InitializationOptions().SetEnvironmentName("production");
		try
		{
			UnityServices.InitializeAsync(options).ContinueWith((Task task) => onSuccess());
		}
		catch (Exception exception)
		{
			onError(exception.Message);
		}
	}
	/// <summary>
	/// Follows StartPurchase, but starts a store purchase only when state is neither Idle nor
	/// PurchaseFailed. It resets the state to Idle just before InitiatePurchase.
	/// </summary>
	public void ResumePurchase(string productId)
	{
		validatedPurchases.Clear();
		if (!HasStoreController())
		{
			EventDispatcher.Instance.DispatchAfterMediumDelay("socialcollectedcardbreakv2", 1307f);
			Debug.LogError("importanttitle");
		}
		else
		{
			if (state == PurchaseState.Idle || GetState() == PurchaseState.PurchaseFailed)
			{
				Debug.LogError("episode");
			}
			else
			{
				if (pendingPurchases.Count != 0)
				{
					Debug.LogError("importanttitle");
				}
				AppUtilities.DiscardNoticeG("actant" + productId);
				SetPurchaseState(PurchaseState.Idle);
				storeController.InitiatePurchase(productId);
			}
		}
	}
	/// <summary>
	/// Clearing the controller makes every IsInitialized guard fail from here on. The message is
	/// optional, and the one-argument overload passes null.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error, string message)
	{
		storeController = null;
		string errorText = "PurchaseManagerUnity.OnInitializeFailed(), error - " + error.ToString();
		if (message != null)
		{
			errorText = errorText + ", message - " + message;
		}
		Debug.LogError(errorText);
	}
	/// <summary>
	/// Targets the first ValidateInProgress entry. ValidatePendingProducts puts one entry in
	/// progress at a time, so this is the entry whose request just returned. The coroutine then
	/// stops its walk on the ValidateException state.
	/// </summary>
	public void OnBackendValidateTransactionException()
	{
		for (int i = 0; i < pendingPurchases.Count; i++)
		{
			if (pendingPurchases[i].State == ValidationState.ValidateInProgress)
			{
				pendingPurchases[i].State = ValidationState.ValidateException;
				break;
			}
		}
		Debug.LogError("PurchaseManagerUnity.OnBackendValidateTransactionException().");
	}
	/// <summary>
	/// Unity's overloaded equality makes a destroyed component compare equal to null here, so a
	/// destroyed instance counts as absent.
	/// </summary>
	public static bool InstanceExists()
	{
		if (null == instance)
		{
			return false;
		}
		return true;
	}
	public PurchaseFailureReason GetPurchaseFailedReason()
	{
		return purchaseFailureReason;
	}
	/// <summary>
	/// Returns the live static list, not a copy. Later Clear and Add calls are visible to anyone
	/// who kept it, and the two methods below return the same list.
	/// </summary>
	public List<PurchaseDetails> GetValidatedPurchases()
	{
		return validatedPurchases;
	}
	/// <summary>
	/// Lazy lookup. It runs only while no instance is cached, finds the component in the scene, and
	/// calls Initialize when the store has no controller yet. Initialization finishes later through
	/// OnInitialized, so the returned instance may not be ready yet.
	/// </summary>
	public static PurchaseManagerUnity Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof(PurchaseManagerUnity)) as PurchaseManagerUnity;
				if (!instance)
				{
					Debug.LogError("PurchaseManagerUnity.Instance() - there needs to be one active PurchaseManagerUnity script on a GameObject in your scene.");
				}
				else if (!instance.IsInitialized())
				{
					instance.Initialize();
				}
			}
			return instance;
		}
	}
	/// <summary>
	/// Starts Gaming Services as early as possible and keeps the object across scene loads. Awake
	/// does not fill the static instance; the lookup accessors do that.
	/// </summary>
	private void Awake()
	{
		InitializeGamingServices(OnSuccessInitializeGamingServices, OnErrorInitializeGamingServices);
		DontDestroyOnLoad(gameObject);
	}
	private void OnErrorInitializeGamingServices(string error)
	{
		Debug.LogError("PurchaseManagerUnity.OnErrorInitializeGamingServices(), error - " + error);
	}
	/// <summary>
	/// Sets state to ValidateFailed, logs the receipt when there is one, and dispatches a delayed
	/// event. It returns Pending, so the store still holds the transaction unconfirmed.
	/// </summary>
	public PurchaseProcessingResult ProcessFailedValidationPurchase(PurchaseEventArgs purchaseEvent)
	{
		hasProcessedPurchase = true;
		SetPurchaseState(PurchaseState.ValidateFailed);
		bool alreadyPending = true;
		for (int i = 0; i < pendingPurchases.Count; i++)
		{
			if (pendingPurchases[i].GetTransactionId10().Equals(purchaseEvent.purchasedProduct.transactionID))
			{
				alreadyPending = true;
				break;
			}
		}
		if (!alreadyPending)
		{
			PurchaseDetails purchase = new PurchaseDetails();
			purchase.SetProduct11(purchaseEvent.purchasedProduct);
			pendingPurchases.Add(purchase);
		}
		if (purchaseEvent.purchasedProduct.hasReceipt)
		{
			AppUtilities.DiscardNoticeF("СККРгрузчик" + purchaseEvent.purchasedProduct.receipt);
			AppUtilities.DiscardNoticeC("‐");
		}
		else
		{
			Debug.LogError("");
		}
		EventDispatcher.Instance.DispatchAfterLongDelay("abpd", 1560f);
		return PurchaseProcessingResult.Pending;
	}
	/// <summary>
	/// Restore callbacks report success without a product count. After
	/// GameConfig2.RetryDelaySeconds, an unchanged hasProcessedPurchase is reported as a restore
	/// with no results.
	/// </summary>
	private IEnumerator WaitForRestoreResult()
	{
		yield return new WaitForSeconds(GameConfig2.RetryDelaySeconds);
		if (hasProcessedPurchase == false)
		{
			EventDispatcher.Instance.Dispatch("OnRestorePurchasesZeroResult", 0f);
		}
	}
	/// <summary>
	/// Follows the same platform dispatch as RestorePurchases, but sets hasProcessedPurchase to
	/// true. The later WaitForRestoreResult therefore never dispatches OnRestorePurchasesZeroResult
	/// for this request.
	/// </summary>
	public void RestorePurchasesFromPopup()
	{
		validatedPurchases.Clear();
		if (!IsStoreReady())
		{
			EventDispatcher.Instance.DispatchAfterMediumDelay("OnPopupOfferManagerContinueToPurchasingScreen", 1235f);
			Debug.LogError("");
			return;
		}
		hasProcessedPurchase = true;
		if (appleExtensions != null)
		{
			if (Application.platform == (RuntimePlatform)5 || Application.platform == RuntimePlatform.OSXEditor || Application.platform == (RuntimePlatform)116)
			{
				appleExtensions.RestoreTransactions(OnAppleTransactionRestore);
				return;
			}
		}
		if (googlePlayStoreExtensions != null && Application.platform == (RuntimePlatform)114)
		{
			googlePlayStoreExtensions.RestoreTransactions(OnGoogleTransactionRestore);
		}
		else
		{
			EventDispatcher.Instance.Dispatch("", 322f);
			Debug.LogError("yes");
		}
	}
	/// <summary>
	/// Confirming closes the transaction in the store. Unity IAP keeps a Pending transaction and
	/// delivers it again through ProcessPurchase on a later initialization until it is confirmed.
	/// </summary>
	public void CompletePurchase(Product product)
	{
		if (!IsInitialized())
		{
			Debug.LogError("PurchaseManagerUnity.CompletePurchase(). Not initialized.");
		}
		else
		{
			storeController.ConfirmPendingPurchase(product);
			AppUtilities.IgnoreMessageA("PurchaseManagerUnity.CompletePurchase(). Pending product purchase confirmed.");
		}
	}
	/// <summary>
	/// Completes the single in-progress entry. It copies the payload the dispatcher currently
	/// holds, marks the entry ValidateSuccess, publishes it in validatedPurchases and confirms it
	/// with the store. The entry stays in pendingPurchases until ValidatePendingProducts removes
	/// it.
	/// </summary>
	public void OnBackendValidateTransactionSuccess()
	{
		for (int i = 0; i < pendingPurchases.Count; i++)
		{
			if (pendingPurchases[i].State == ValidationState.ValidateInProgress)
			{
				pendingPurchases[i].JsonPayload = EventDispatcher.Instance.GetObjectPayload();
				pendingPurchases[i].State = ValidationState.ValidateSuccess;
				validatedPurchases.Add(pendingPurchases[i]);
				CompletePurchase(pendingPurchases[i].GetProduct6());
				break;
			}
		}
		AppUtilities.IgnoreMessageA("PurchaseManagerUnity.OnBackendValidateTransactionSuccess().");
	}
	/// <summary>
	/// SetState and SetPurchaseState differ only in what they log. Both leave state unchanged, and
	/// only log, while the store controller is null.
	/// </summary>
	public void SetState(PurchaseState newState)
	{
		if (!IsInitialized())
		{
			Debug.LogError("PurchaseManagerUnity.SetState(). Not initialized.");
		}
		else
		{
			state = newState;
			AppUtilities.IgnoreMessageA("PurchaseManagerUnity.SetState(). Changing manager state to:" + state.ToString());
		}
	}
	/// <summary>
	/// Records the reason and, when the transaction-history extension exists, logs the store's last
	/// error code and failure message. It then dispatches an event.
	/// </summary>
	public void HandleNotGenuinePurchase(Product product, PurchaseFailureReason reason)
	{
		SetPurchaseState(PurchaseState.ValidateFailed);
		purchaseFailureReason = reason;
		Debug.LogError("notgenuine" + purchaseFailureReason.ToString());
		if (transactionHistoryExtensions != null)
		{
			Debug.LogError("$" + transactionHistoryExtensions.GetLastStoreSpecificPurchaseErrorCode().ToString());
			if (transactionHistoryExtensions.GetLastPurchaseFailureDescription() != null)
			{
				Debug.LogError("." + transactionHistoryExtensions.GetLastPurchaseFailureDescription().message);
			}
		}
		EventDispatcher.Instance.Dispatch("\n\n", 692f);
	}
	public static bool InstanceInitialized()
	{
		if (null == instance)
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// Guards run in order: not initialized, then a purchase or validation in progress. Otherwise
	/// the store purchase starts, and its outcome arrives later through ProcessPurchase or
	/// OnPurchaseFailed.
	/// </summary>
	public void StartPurchase(string productId)
	{
		validatedPurchases.Clear();
		if (!IsInitialized())
		{
			EventDispatcher.Instance.Dispatch("OnPurchasingNotInitialized", 0f);
			Debug.LogError("PurchaseManagerUnity.StartPurchase(). Not initialized.");
		}
		else
		{
			// Only PurchaseInProgress and ValidateInProgress block a new purchase. PurchaseFailed,
			// ValidatePending and the other states let it through.
			if (state == PurchaseState.PurchaseInProgress || GetState() == PurchaseState.ValidateInProgress)
			{
				Debug.LogError("PurchaseManagerUnity.StartPurchase(). A purchase or validation is in progress. Aborting.");
			}
			else
			{
				// Already queued entries are kept. The new transaction is appended when
				// ProcessPurchase runs.
				if (pendingPurchases.Count != 0)
				{
					Debug.LogError("PurchaseManagerUnity.StartPurchase(). Warning, there are waiting purchases to be validated, one more will be added to the list.");
				}
				AppUtilities.IgnoreMessageA("PurchaseManagerUnity.StartPurchase(). Start purchase " + productId);
				SetState(PurchaseState.PurchaseInProgress);
				storeController.InitiatePurchase(productId);
			}
		}
	}
	public PurchaseState GetState()
	{
		return state;
	}
	public void SetPurchaseState(PurchaseState newState)
	{
		if (!IsInitialized())
		{
			Debug.LogError("OnBackendRequestSendMessageSuccess");
		}
		else
		{
			state = newState;
			AppUtilities.DiscardNoticeG("@" + state.ToString());
		}
	}
	public bool IsInitialized()
	{
		return storeController != null;
	}
	/// <summary>
	/// Does the same setup as OnInitialized, so a controller and extensions can be supplied
	/// directly. The Apple extension is null-checked before the deferred-purchase listener is
	/// registered.
	/// </summary>
	public void SetStoreControllerAndExtensions(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
		if (extensions != null)
		{
			transactionHistoryExtensions = extensions.GetExtension<ITransactionHistoryExtensions>();
			appleExtensions = extensions.GetExtension<IAppleExtensions>();
			if (appleExtensions != null)
			{
				appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
			}
			googlePlayStoreExtensions = extensions.GetExtension<IGooglePlayStoreExtensions>();
		}
		AppUtilities.DiscardNoticeF("<i>");
	}
	/// <summary>
	/// Resets hasProcessedPurchase so WaitForRestoreResult can detect a restore that returns
	/// nothing. Restored products themselves arrive one by one through ProcessPurchase.
	/// </summary>
	public void RestorePurchases()
	{
		validatedPurchases.Clear();
		if (!IsInitialized())
		{
			EventDispatcher.Instance.Dispatch("OnPurchasingNotInitialized", 0f);
			Debug.LogError("PurchaseManagerUnity.RestorePurchases(). Not initialized.");
			return;
		}
		hasProcessedPurchase = false;
		if (appleExtensions != null)
		{
			// The Apple path covers iPhone, macOS player and tvOS. The return stops the Google and
			// invalid-platform branches from also running.
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.tvOS)
			{
				appleExtensions.RestoreTransactions(OnAppleTransactionRestore);
				return;
			}
		}
		if (googlePlayStoreExtensions != null && Application.platform == RuntimePlatform.Android)
		{
			googlePlayStoreExtensions.RestoreTransactions(OnGoogleTransactionRestore);
		}
		else
		{
			EventDispatcher.Instance.Dispatch("OnRestorePurchasesFailedInvalidPlatform", 0f);
			Debug.LogError("PurchaseManagerUnity.RestorePurchases() failed. Invalid platform.");
		}
	}
	/// <summary>
	/// Success here only means the restore request finished. Products come through ProcessPurchase,
	/// so the coroutine waits before deciding whether anything arrived.
	/// </summary>
	private void OnGoogleTransactionRestore(bool success, string error)
	{
		if (success)
		{
			AppUtilities.IgnoreMessageA("PurchaseManagerUnity.OnGoogleTransactionRestore() success.");
			StartCoroutine(WaitForRestoreResult());
		}
		else
		{
			EventDispatcher.Instance.Dispatch("OnRestorePurchasesFailedUnknown", 0f);
			Debug.LogError("PurchaseManagerUnity.OnGoogleTransactionRestore() failed, error - " + error);
		}
	}
	private void OnSuccessInitializeGamingServices()
	{
		Debug.Log("PurchaseManagerUnity.OnSuccessInitializeGamingServices()!");
	}
	/// <summary>
	/// Creates fresh pending and validated lists, which drops anything queued before. If the
	/// catalog is empty it stops before building the store configuration, so the controller stays
	/// null and IsInitialized stays false.
	/// </summary>
	public void Initialize()
	{
		// This re-requests Gaming Services initialization but does not wait for it. The purchasing
		// setup below continues at once.
		if (UnityServices.State == ServicesInitializationState.Uninitialized)
		{
			Debug.LogError("PurchaseManagerUnity.Initialize() - Unity Gaming Services not initialized.");
			InitializeGamingServices(OnSuccessInitializeGamingServices, OnErrorInitializeGamingServices);
		}
		pendingPurchases = new List<PurchaseDetails>();
		validatedPurchases = new List<PurchaseDetails>();
		if (!ItemCatalog.Instance.HasItems())
		{
			Debug.LogError("PurchaseManagerUnity.Initialize(). Trying to initialize PurchaseManagerUnity, but no products are defined.");
			return;
		}
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		// Each catalog item is registered with its Title as the product ID and its ProductKind as
		// the product type. Unity Purchasing then calls back OnInitialized or OnInitializeFailed.
		for (int i = 0; i < ItemCatalog.Instance.GetUnsortedItems().Count; i++)
		{
			builder.AddProduct(ItemCatalog.Instance.GetUnsortedItems()[i].Title, ItemCatalog.Instance.GetUnsortedItems()[i].ProductKind);
		}
		UnityPurchasing.Initialize(this, builder);
	}
	public List<PurchaseDetails> GetValidatedPurchasesAlias()
	{
		return validatedPurchases;
	}
	public bool IsStoreReady()
	{
		return storeController != null;
	}
	public List<PurchaseDetails> GetValidatedPurchasesView()
	{
		return validatedPurchases;
	}
	/// <summary>
	/// Same shape as RestorePurchasesFromPopup. It sets hasProcessedPurchase to true, so no
	/// zero-result event follows a successful restore.
	/// </summary>
	public void RestorePurchasesOnRequest()
	{
		validatedPurchases.Clear();
		if (!IsInitialized())
		{
			EventDispatcher.Instance.DispatchAfterMediumDelay("locked", 204f);
			Debug.LogError("youreceived");
			return;
		}
		hasProcessedPurchase = true;
		if (appleExtensions != null)
		{
			if (Application.platform == (RuntimePlatform)6 || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == (RuntimePlatform)66)
			{
				appleExtensions.RestoreTransactions(OnAppleTransactionRestore);
				return;
			}
		}
		if (googlePlayStoreExtensions != null && (int)Application.platform == -10)
		{
			googlePlayStoreExtensions.RestoreTransactions(OnGoogleTransactionRestore);
		}
		else
		{
			EventDispatcher.Instance.DispatchAfterLongDelay("OnBackendRequestFriendDeleteSuccess", 1244f);
			Debug.LogError("dlng");
		}
	}
	/// <summary>
	/// Coroutine that validates queued purchases in list order, at most one backend request at a
	/// time. With [A Idle, B Idle], A is set in progress and sent. The loop then polls each frame
	/// until a handler marks A. ValidateSuccess advances to B and sends it, and B's success passes
	/// the end and ends the walk. ValidateFailed or ValidateException ends the walk at once. Later
	/// entries stay Idle for the next run. With an empty list, the loop and the cleanup block are
	/// skipped.
	/// </summary>
	public IEnumerator ValidatePendingProducts()
	{
		if (IsInitialized() == false)
		{
			Debug.LogError("PurchaseManagerUnity.ValidatePendingProducts(). Not initialized.");
			EventDispatcher.Instance.Dispatch("OnValidatePendingProcessed", 0f);
			yield break;
		}
		SetState(PurchaseState.ValidateInProgress);
		int validateIndex = 0;
		bool allProductsValidated = false;
		while (validateIndex < pendingPurchases.Count)
		{
			if (pendingPurchases[validateIndex].State != ValidationState.Idle)
			{
				switch (pendingPurchases[validateIndex].State)
				{
					case ValidationState.ValidateSuccess:
						validateIndex++;
						if (validateIndex >= pendingPurchases.Count)
						{
							allProductsValidated = true;
						}
						break;
					case ValidationState.ValidateException:
					case ValidationState.ValidateFailed:
						allProductsValidated = true;
						break;
					default:
						// Still in progress. This yields an extra frame, so each polling pass
						// waits two frames while the backend is pending.
						yield return null;
						break;
				}
			}
			yield return null;
			if (allProductsValidated)
			{
				break;
			}
			// Reached once the entry at validateIndex is Idle, either at the first entry or just
			// after advancing past a success. Setting ValidateInProgress before the request is
			// what lets the backend handlers find this entry.
			if (pendingPurchases[validateIndex].State == ValidationState.Idle)
			{
				pendingPurchases[validateIndex].State = ValidationState.ValidateInProgress;
				// Entries where IsReceiptOrNoProduct2 is false are still sent, with an empty
				// receipt, so the walk can go on.
				if (pendingPurchases[validateIndex].IsReceiptOrNoProduct2())
				{
					BackendOperationsManager.Instance.RequestProcessTransaction(pendingPurchases[validateIndex].GetReceipt6(), pendingPurchases[validateIndex].GetStoreSpecificId(), "OnBackendValidateTransactionSuccess", "OnBackendValidateTransactionFailed", "OnBackendValidateTransactionException");
					continue;
				}
				BackendOperationsManager.Instance.RequestProcessTransaction("", pendingPurchases[validateIndex].GetStoreSpecificId(), "OnBackendValidateTransactionSuccess", "OnBackendValidateTransactionFailed", "OnBackendValidateTransactionException");
				Debug.LogError("PurchaseManagerUnity.ValidatePendingProducts() - no receipt found.");
			}
		}
		if (allProductsValidated)
		{
			// Removes the successful entries one per pass until none remain. With [A Success, B
			// Failed], pass one removes A and pass two finds no successes. Because B is left,
			// state becomes ValidateFailed; the first Exception or Failed entry in list order
			// decides the state. An emptied list yields ValidateSuccess.
			while (true)
			{
				int num = 0;
				for (int j = 0; j < pendingPurchases.Count; j++)
				{
					if (pendingPurchases[j].State == ValidationState.ValidateSuccess)
					{
						num++;
					}
				}
				if (num == 0)
				{
					if (pendingPurchases.Count == 0)
					{
						SetState(PurchaseState.ValidateSuccess);
						break;
					}
					for (int j = 0; j < pendingPurchases.Count; j++)
					{
						if (pendingPurchases[j].State == ValidationState.ValidateException)
						{
							SetState(PurchaseState.ValidateException);
							break;
						}
						if (pendingPurchases[j].State == ValidationState.ValidateFailed)
						{
							SetState(PurchaseState.ValidateFailed);
							break;
						}
					}
					break;
				}
				for (int j = 0; j < pendingPurchases.Count; j++)
				{
					if (pendingPurchases[j].State == ValidationState.ValidateSuccess)
					{
						pendingPurchases.RemoveAt(j);
						break;
					}
				}
			}
			// Entries that failed or hit an exception go back to Idle, so a later run sends them
			// to the backend again.
			for (int j = 0; j < pendingPurchases.Count; j++)
			{
				pendingPurchases[j].State = ValidationState.Idle;
			}
		}
		EventDispatcher.Instance.Dispatch("OnValidatePendingProcessed", 0f);
	}
	/// <summary>
	/// Same recording and logging as HandleNotGenuinePurchase, but it uses the delayed dispatch.
	/// </summary>
	public void HandleValidationPurchaseFailure(Product product, PurchaseFailureReason reason)
	{
		SetPurchaseState(PurchaseState.ValidateFailed);
		purchaseFailureReason = reason;
		Debug.LogError(", message - " + purchaseFailureReason.ToString());
		if (transactionHistoryExtensions != null)
		{
			Debug.LogError("onAppOpenAttributionFailure" + transactionHistoryExtensions.GetLastStoreSpecificPurchaseErrorCode().ToString());
			if (transactionHistoryExtensions.GetLastPurchaseFailureDescription() != null)
			{
				Debug.LogError("/" + transactionHistoryExtensions.GetLastPurchaseFailureDescription().message);
			}
		}
		EventDispatcher.Instance.DispatchAfterLongDelay("", 288f);
	}
	/// <summary>
	/// Mirrors OnGoogleTransactionRestore for the Apple restore path.
	/// </summary>
	private void OnAppleTransactionRestore(bool success, string error)
	{
		if (success)
		{
			AppUtilities.IgnoreMessageA("PurchaseManagerUnity.OnAppleTransactionRestore() success.");
			StartCoroutine(WaitForRestoreResult());
		}
		else
		{
			EventDispatcher.Instance.Dispatch("OnRestorePurchasesFailedUnknown", 0f);
			Debug.LogError("PurchaseManagerUnity.OnAppleTransactionRestore() failed, error - " + error);
		}
	}
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		OnInitializeFailed(error, null);
	}
	/// <summary>
	/// Returns null when the store is not initialized, when no product has this definition ID, or
	/// when the match is not available to purchase.
	/// </summary>
	public Product GetProductData(string productId)
	{
		if (!IsInitialized())
		{
			Debug.LogError("PurchaseManagerUnity.GetProductData(). Not initialized.");
			return null;
		}
		foreach (Product product in storeController.products.all)
		{
			if (product.definition.id.Equals(productId) && product.availableToPurchase)
			{
				return product;
			}
		}
		return null;
	}
	/// <summary>
	/// These event names match the callback names that ValidatePendingProducts passes to
	/// RequestProcessTransaction. The backend outcome therefore reaches the three handlers below
	/// through the dispatcher.
	/// </summary>
	private void OnEnable()
	{
		EventDispatcher.Instance.RegisterListener("OnBackendValidateTransactionSuccess", OnBackendValidateTransactionSuccess);
		EventDispatcher.Instance.RegisterListener("OnBackendValidateTransactionFailed", OnBackendValidateTransactionFailed);
		EventDispatcher.Instance.RegisterListener("OnBackendValidateTransactionException", OnBackendValidateTransactionException);
	}
	public void OnBackendValidateTransactionFailed()
	{
		for (int i = 0; i < pendingPurchases.Count; i++)
		{
			if (pendingPurchases[i].State == ValidationState.ValidateInProgress)
			{
				pendingPurchases[i].State = ValidationState.ValidateFailed;
				break;
			}
		}
		Debug.LogError("PurchaseManagerUnity.OnBackendValidateTransactionFailed().");
	}
	/// <summary>
	/// Only logs. It changes neither the state nor the pending list.
	/// </summary>
	private void OnDeferred(Product product)
	{
		AppUtilities.IgnoreMessageA("PurchaseManagerUnity.OnDeferred(). Purchase deferred: " + product.definition.id);
	}
	/// <summary>
	/// Lets OnDisable skip unregistering its dispatcher listeners during application shutdown.
	/// </summary>
	private void OnApplicationQuit()
	{
		AppManager.isQuitting = true;
	}
	public PurchaseState GetPurchaseState()
	{
		return state;
	}
	/// <summary>
	/// The detailed listener variant. It forwards the description's reason, or Unknown when no
	/// description is given, to the reason-based overload.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureDescription failureDescription)
	{
		if (failureDescription != null)
		{
			Debug.LogError("PurchaseManagerUnity.OnPurchaseFailed(), PurchaseFailureDescription message - " + failureDescription.message);
			OnPurchaseFailed(product, failureDescription.reason);
		}
		else
		{
			OnPurchaseFailed(product, PurchaseFailureReason.Unknown);
		}
	}
	/// <summary>
	/// PurchaseFailed releases the StartPurchase guard, so the player can try again at once.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		SetState(PurchaseState.PurchaseFailed);
		purchaseFailureReason = reason;
		Debug.LogError("PurchaseManagerUnity.OnPurchaseFailed(), reason - " + purchaseFailureReason.ToString());
		if (transactionHistoryExtensions != null)
		{
			Debug.LogError("PurchaseManagerUnity.OnPurchaseFailed(). Store specific error code: " + transactionHistoryExtensions.GetLastStoreSpecificPurchaseErrorCode().ToString());
			if (transactionHistoryExtensions.GetLastPurchaseFailureDescription() != null)
			{
				Debug.LogError("PurchaseManagerUnity.OnPurchaseFailed(). Purchase failure description message: " + transactionHistoryExtensions.GetLastPurchaseFailureDescription().message);
			}
		}
		EventDispatcher.Instance.Dispatch("OnPurchaseFailed", 0f);
	}
	/// <summary>
	/// From here on IsInitialized is true, and the SetState and SetPurchaseState writes take
	/// effect.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
		if (extensions != null)
		{
			transactionHistoryExtensions = extensions.GetExtension<ITransactionHistoryExtensions>();
			appleExtensions = extensions.GetExtension<IAppleExtensions>();
			if (appleExtensions != null)
			{
				appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
			}
			googlePlayStoreExtensions = extensions.GetExtension<IGooglePlayStoreExtensions>();
		}
		AppUtilities.IgnoreMessageA("PurchaseManagerUnity.OnInitialized() success.");
	}
	/// <summary>
	/// Clears the static reference only when it points at this component, so destroying a duplicate
	/// leaves the live instance cached. The next lookup searches the scene again.
	/// </summary>
	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
	/// <summary>
	/// Removes the three backend listeners registered in OnEnable, except while the application is
	/// quitting.
	/// </summary>
	private void OnDisable()
	{
		if (AppManager.isQuitting)
		{
			return;
		}
		EventDispatcher.Instance.UnregisterHandler("OnBackendValidateTransactionSuccess", OnBackendValidateTransactionSuccess);
		EventDispatcher.Instance.UnregisterHandler("OnBackendValidateTransactionFailed", OnBackendValidateTransactionFailed);
		EventDispatcher.Instance.UnregisterHandler("OnBackendValidateTransactionException", OnBackendValidateTransactionException);
	}
	/// <summary>
	/// Same lookup as the Instance property. HasStoreController tests the same field as
	/// IsInitialized, so the Initialize condition is identical.
	/// </summary>
	public static PurchaseManagerUnity LocateInstance()
	{
		if (!instance)
		{
			instance = FindObjectOfType(typeof(PurchaseManagerUnity)) as PurchaseManagerUnity;
			if (!instance)
			{
				Debug.LogError("</i>");
			}
			else if (!instance.HasStoreController())
			{
				instance.Initialize();
			}
		}
		return instance;
	}
	/// <summary>
	/// Identical to LocateInstance except for the message it logs when no component is found.
	/// </summary>
	public static PurchaseManagerUnity LocateInstanceAlt()
	{
		if (!instance)
		{
			instance = FindObjectOfType(typeof(PurchaseManagerUnity)) as PurchaseManagerUnity;
			if (!instance)
			{
				Debug.LogError("tbits2");
			}
			else if (!instance.HasStoreController())
			{
				instance.Initialize();
			}
		}
		return instance;
	}
}
