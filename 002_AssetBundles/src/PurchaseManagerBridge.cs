/*
 * Keeps one bridge object alive across scene loads and hands out its Unity purchase manager as an
 * IPurchasingService. Callers reach the bridge through the Instance property or any
 * FindInstanceAccessor method. All of these share one static cache, which is filled on first use
 * by searching the scene and logs an error when nothing is found. Awake marks the bridge to
 * persist and switches on the Unity manager's GameObject. OnDestroy empties the cache so the next
 * lookup searches again. GetPurchaseManager and every GetUnityManagerBase method return the same
 * inspector-assigned field, and the string constants hold event names.
 */
using UnityEngine;

/// <summary>
/// A MonoBehaviour, so it must sit on a GameObject in a scene before any lookup can find it. Code
/// can't create it with new and use it meaningfully.
/// </summary>
public class PurchaseManagerBridge : MonoBehaviour

{
    /// <summary>
    /// Assigned in the inspector. Awake dereferences it without a check, so leaving it empty makes
    /// Awake throw before the manager's GameObject is activated. It is also the value every getter
    /// below returns.
    /// </summary>
    public PurchaseManagerUnity purchasingManagerUnity;
    /// <summary>
    /// Serialized reference to the Steam purchase manager, assigned in the inspector like the Unity
    /// one.
    /// </summary>
    public PurchaseManagerSteam purchasingManagerSteam;
    
    // event name preference
    public const string onPurchaseFailed = "OnPurchaseFailed";
    /// <summary>
    /// Being const, these strings are baked into any calling code at compile time, so renaming a
    /// value needs every caller recompiled to agree on the new name.
    /// </summary>
    public const string onPurchaseSuccess = "OnPurchaseSuccess";
    public const string onRestorePurchasesZeroResult = "OnRestorePurchasesZeroResult";
    /// <summary>
    /// Besides naming an event, this constant is also used as the error text logged by
    /// FindInstanceAccessor7 when no bridge exists.
    /// </summary>
    public const string onRestorePurchasesFailedInvalidPlatform = "OnRestorePurchasesFailedInvalidPlatform";
    public const string onRestorePurchasesFailedUnknown = "OnRestorePurchasesFailedUnknown";
    public const string onValidatePendingProcessed = "OnValidatePendingProcessed";
    public const string onPurchasingNotInitialized = "OnPurchasingNotInitialized";
    public const string onBackendValidateTransactionSuccess = "OnBackendValidateTransactionSuccess";
    public const string onBackendValidateTransactionFailed = "OnBackendValidateTransactionFailed";
    public const string onBackendValidateTransactionException = "OnBackendValidateTransactionException";
    
    /// <summary>
    /// Shared by Instance and every FindInstanceAccessor method, so a bridge found through any one
    /// of them is returned by all the others without another search.
    /// </summary>
    private static PurchaseManagerBridge _instance;

    public static PurchaseManagerBridge Instance
    {
        get
        {
            // Uses UnityEngine.Object's bool conversion, which is false for a true null and also
            // for an object Unity has already destroyed. Example: a bridge destroyed by a scene
            // change is treated as missing and triggers a fresh search.
            if (!_instance)
            {
                // The scene search only runs on a cache miss. FindObjectOfType skips inactive
                // objects, and if several active bridges exist, which one comes back is not
                // defined by this code.
                _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
                // When the search fails, the error is logged and the getter still returns null, so
                // callers must check the result themselves.
                if (!_instance)
                    Debug.LogError(
                        "PurchaseManagerBridge.Instance() - there needs to be one active PurchaseManager script on a GameObject in your scene.");
            }

            // Example: with one active bridge, the first call misses, searches and caches it. A
            // second call finds the cache set and returns it with no search.
            return _instance;
        }
    }

    /// <summary>
    /// Returns the inspector field as its interface type, which compiles only because
    /// PurchaseManagerUnity implements IPurchasingService. The result is null if the field was
    /// never set.
    /// </summary>
    public IPurchasingService GetUnityManagerBase1()
    {
        return purchasingManagerUnity;
    }

    /// <summary>
    /// Same lazy, cached lookup as Instance. Only the message passed to Debug.LogError on failure
    /// differs, and here it is empty.
    /// </summary>
    public static PurchaseManagerBridge FindInstanceAccessor1()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "");
        }

        return _instance;
    }

    public static PurchaseManagerBridge FindInstanceAccessor2()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "");
        }

        return _instance;
    }

    public IPurchasingService GetUnityManagerBase2()
    {
        return purchasingManagerUnity;
    }

    public IPurchasingService GetUnityManagerBase3()
    {
        return purchasingManagerUnity;
    }

    /// <summary>
    /// Identical lookup again. A miss that finds nothing logs this method's own text and returns
    /// null.
    /// </summary>
    public static PurchaseManagerBridge FindInstanceAccessor3()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "UpdateSfxOnOffState");
        }
        return _instance;
    }

    public IPurchasingService GetUnityManagerBase4()
    {
        return purchasingManagerUnity;
    }

    public static PurchaseManagerBridge FindInstanceAccessor4()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "indices");
        }

        return _instance;
    }
    
    /// <summary>
    /// Gives the same object as every GetUnityManagerBase method. The Steam reference is never
    /// returned here, whatever platform is running.
    /// </summary>
    public IPurchasingService GetPurchaseManager()
    {
        return purchasingManagerUnity;
    }

    public static PurchaseManagerBridge FindInstanceAccessor5()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "socialrequestfriend");
        }
        return _instance;
    }

    public static PurchaseManagerBridge FindInstanceAccessor6()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "ok");
        }

        return _instance;
    }

    public static PurchaseManagerBridge FindInstanceAccessor7()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            // Logs an event-name constant rather than a literal. Changing that constant therefore
            // also changes what this failure prints.
            if (!_instance)
                Debug.LogError(
                    onRestorePurchasesFailedInvalidPlatform);
        }

        return _instance;
    }

    public IPurchasingService GetUnityManagerBase5()
    {
        return purchasingManagerUnity;
    }

    public IPurchasingService GetUnityManagerBase6()
    {
        return purchasingManagerUnity;
    }
    
    /// <summary>
    /// Empty, so enabling or re-enabling the bridge neither fills nor clears the cache.
    /// </summary>
    void OnEnable()
    {
    }

    public IPurchasingService GetUnityManagerBase7()
    {
        return purchasingManagerUnity;
    }

    public static PurchaseManagerBridge FindInstanceAccessor8()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "ontradingcardclickbodyplayer");
        }
        return _instance;
    }

    public IPurchasingService GetUnityManagerBase8()
    {
        return purchasingManagerUnity;
    }

    public IPurchasingService GetUnityManagerBase9()
    {
        return purchasingManagerUnity;
    }

    public IPurchasingService GetUnityManagerBase10()
    {
        return purchasingManagerUnity;
    }

    public static PurchaseManagerBridge FindInstanceAccessor9()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "");
        }
        return _instance;
    }

    public static PurchaseManagerBridge FindInstanceAccessor10()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "abpp");
        }
        return _instance;
    }

    public static PurchaseManagerBridge FindInstanceAccessor11()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "anthologiesdesc");
        }
        return _instance;
    }

    public IPurchasingService GetUnityManagerBase11()
    {
        return purchasingManagerUnity;
    }

    public IPurchasingService GetUnityManagerBase12()
    {
        return purchasingManagerUnity;
    }

    public static PurchaseManagerBridge FindInstanceAccessor12()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "OnBackendRequestSendGiftCardException");
        }
        return _instance;
    }

    public IPurchasingService GetUnityManagerBase13()
    {
        return purchasingManagerUnity;
    }

    public static PurchaseManagerBridge FindInstanceAccessor13()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "");
        }
        return _instance;
    }

    public static PurchaseManagerBridge FindInstanceAccessor14()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "p");
        }
        return _instance;
    }

    public static PurchaseManagerBridge FindInstanceAccessor15()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    " from ");
        }
        return _instance;
    }

    public IPurchasingService GetUnityManagerBase16()
    {
        return purchasingManagerUnity;
    }
    
    public IPurchasingService GetUnityManagerBase17()
    {
        return purchasingManagerUnity;
    }

    public IPurchasingService GetUnityManagerBase18()
    {
        return purchasingManagerUnity;
    }

    public IPurchasingService GetUnityManagerBase19()
    {
        return purchasingManagerUnity;
    }

    /// <summary>
    /// Needed because the cache is static and outlives the object. Without this, the cache would
    /// keep pointing at a destroyed bridge until the Unity-null check happened to catch it.
    /// </summary>
    private void OnDestroy()
    {
    
        // Only the cached bridge clears the cache. A second bridge being destroyed leaves the live
        // one cached, and after a clear the next lookup searches the scene again.
        if (_instance == this)
            _instance = null;
    }


    /// <summary>
    /// Same cached lookup, shared with Instance. It logs a different message on failure.
    /// </summary>
    public static PurchaseManagerBridge FindInstanceAccessor16()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "volcompletedesc");
        }
        return _instance;
    }

    public static PurchaseManagerBridge FindInstanceAccessor17()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "newuseraddrequest0");
        }
        return _instance;
    }

    public IPurchasingService GetUnityManagerBase14()
    {
        return purchasingManagerUnity;
    }

    /// <summary>
    /// Same cached lookup. It returns null after logging if no active bridge is in the scene.
    /// </summary>
    public static PurchaseManagerBridge FindInstanceAccessor18()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "-");
        }
        return _instance;
    }

    public IPurchasingService GetUnityManagerBase15()
    {
        return purchasingManagerUnity;
    }
    
    public static PurchaseManagerBridge FindInstanceAccessor19()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "indices");
        }
        return _instance;
    }

    public static PurchaseManagerBridge FindInstanceAccessor20()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "ant");
        }
        return _instance;
    }

    public static PurchaseManagerBridge FindInstanceAccessor21()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "selectedLanguage");
        }
        return _instance;
    }

    /// <summary>
    /// Same cached lookup. It returns whatever bridge any earlier call already cached.
    /// </summary>
    public static PurchaseManagerBridge FindInstanceAccessor22()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "varConditionLockedValue");
        }
        return _instance;
    }

    public IPurchasingService GetUnityManagerBase20()
    {
        return purchasingManagerUnity;
    }

    public static PurchaseManagerBridge FindInstanceAccessor23()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "ok");
        }
        return _instance;
    }

    public static PurchaseManagerBridge FindInstanceAccessor24()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "//*");
        }
        return _instance;
    }

    public IPurchasingService GetUnityManagerBase21()
    {
        return purchasingManagerUnity;
    }

    public static PurchaseManagerBridge FindInstanceAccessor25()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "youreceived");
        }
        return _instance;
    }

    public static PurchaseManagerBridge FindInstanceAccessor26()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "hintloading");
        }
        return _instance;
    }

    public IPurchasingService GetUnityManagerBase22()
    {
        return purchasingManagerUnity;
    }

    /// <summary>
    /// Awake does not write the cache. The first caller fills it through a search, so a lookup made
    /// before this object is active will not see it.
    /// </summary>
    void Awake()
    {
        // DontDestroyOnLoad keeps the bridge, and everything under it, through scene loads. Unity
        // applies this only to root GameObjects, so the bridge should not be parented.
        DontDestroyOnLoad(this.gameObject);
        // Activates the Unity manager's GameObject on startup, so that manager can stay inactive
        // in the scene until the bridge wakes. This throws if the field is unassigned.
        this.purchasingManagerUnity.gameObject.SetActive(true); 
    }

    /// <summary>
    /// Same cached lookup. After OnDestroy has cleared the cache, this searches the scene again.
    /// </summary>
    public static PurchaseManagerBridge FindInstanceAccessor27()
    {
        if (!_instance)
        {
            _instance = FindObjectOfType(typeof(PurchaseManagerBridge)) as PurchaseManagerBridge;
            if (!_instance)
                Debug.LogError(
                    "yes");
        }
        return _instance;
    }

    public IPurchasingService GetUnityManagerBase23()
    {
        return purchasingManagerUnity;
    }

    public IPurchasingService GetUnityManagerBase24()
    {
        return purchasingManagerUnity;
    }

    public IPurchasingService GetUnityManagerBase25()
    {
        return purchasingManagerUnity;
    }
    
    /// <summary>
    /// Like every getter here, this returns the Unity manager field with no lookup or null check.
    /// </summary>
    public IPurchasingService GetUnityManagerBase26()
    {
        return purchasingManagerUnity;
    }
    
}
