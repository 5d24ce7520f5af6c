using System.Collections;
using UnityEngine;
using TMPro;

public class StoryInterfaceHeaderManager : MonoBehaviour
{
    #region Constants

    /// <summary>
    /// Each click handler dispatches one of these names with a payload of 0.
    /// </summary>
    public const string onStoryInterfaceHeaderBackClick = "OnStoryInterfaceHeaderBackClick";
    public const string onStoryInterfaceHeaderShopClick = "OnStoryInterfaceHeaderShopClick";
    public const string onStoryInterfaceHeaderAvatarClick = "OnStoryInterfaceHeaderAvatarClick";
    public const string onStoryInterfaceHeaderSettingsClick = "OnStoryInterfaceHeaderSettingsClick";

    #endregion
    
    #region Attributes
    
    public TextMeshProUGUI progressText;
    public GameObject progressImage;

    /// <summary>
    /// The canvas group.
    /// </summary>
    private CanvasGroup canvasGroup;

    /// <summary>
    /// The animation canvas group alpha.
    /// </summary>
    private AnimationCanvasGroupAlpha animationCanvasGroupAlpha;

    /// <summary>
    /// The change visibility handle coroutine.
    /// </summary>
    private Coroutine changeVisibilityShowCoroutine;
    
    /// <summary>
    /// The change visibility handle coroutine.
    /// </summary>
    private Coroutine changeVisibilityHideCoroutine;

    private bool initialized;

    private bool isPaused;

    #endregion

    #region API methods

    /// <summary>
    /// Clears both handles as well as stopping them, because Show and Hide use a non-null handle to
    /// mean an animation is still running.
    /// </summary>
    void StopCoroutines()
    {
        if(changeVisibilityShowCoroutine != null)
            StopCoroutine(changeVisibilityShowCoroutine);
        if(changeVisibilityHideCoroutine != null)
            StopCoroutine(changeVisibilityHideCoroutine);
        changeVisibilityShowCoroutine = null;
        changeVisibilityHideCoroutine = null;
    }

    /// <summary>
    /// Event triggered by clicks on the back button.
    /// </summary>
    public void OnBackClick()
    {
        // While paused, taps are dropped, not queued; resuming does not replay them.
        if (isPaused)
            return;
        
        // trigger related events
        EventDispatcher.Instance.Dispatch(onStoryInterfaceHeaderBackClick, 0f);
    }

    public void OnAvatarClick()
    {
        if (isPaused)
            return;
        
        // trigger related events
        EventDispatcher.Instance.Dispatch(onStoryInterfaceHeaderAvatarClick, 0f);
    }
    
    /// <summary>
    /// Event triggered by clicks on the shop button.
    /// </summary>
    public void OnShopClick()
    {
        if (isPaused)
            return;

        // trigger related events
        EventDispatcher.Instance.Dispatch(onStoryInterfaceHeaderShopClick, 0f);
    }
    /// <summary>
    /// Event triggered by clicks on the settings button.
    /// </summary>
    public void OnSettingsClick()
    {
        if (isPaused)
            return;

        // trigger related events
        EventDispatcher.Instance.Dispatch(onStoryInterfaceHeaderSettingsClick, 0f);
    }
    
    /// <summary>
    /// Show the object. Trigger a related animation (if exists).
    /// </summary>
    public void Show(float progress = 0)
    {
        // just for safety
        if (!gameObject.activeSelf)
            return;
        
        // Must run before the alpha checks below, because first initialization forces alpha to 0
        // so that the first Show always starts a fade-in.
        CheckInitialization();
        
        try
        {
            // update progress
            if(null != progressText)
            {
                progress = Mathf.Clamp(progress, 0f, 1f);
                // Scaling by 102 then capping lets values near the top read as 100%, and the cast
                // truncates: 0.5 gives 51, 0.98 gives 99 (99.96), and anything from about 0.981 up
                // gives 100.
                int iProgress = (int) ( progress * 102 );
                if(iProgress > 100) iProgress = 100;
                // Only a zero (or negative, already clamped) progress hides the label; a tiny
                // value like 0.005 still shows "0%".
                if(progress <= 0.00001f)
                {                     
                    progressText.gameObject.SetActive( false );
                } else
                {
                    progressText.gameObject.SetActive( true );
                    // Setting text
                    progressText.text = iProgress + "%";
                    progressText.SetText(iProgress + "%", true);  
                }
                if(null != progressImage)
                {
                    // The image follows the label's visibility, so it is hidden exactly when no
                    // percentage is shown.
                    progressImage.SetActive( progressText.gameObject.activeSelf );
                }
            }
        } catch(System.Exception ex)
        {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
        
        // just for safety
        if (changeVisibilityShowCoroutine != null)
            return;
        
        // just for safety
        if (null != canvasGroup && canvasGroup.alpha > 0.01f && changeVisibilityHideCoroutine == null)
            return;
        
        // just for safety
        if(null != changeVisibilityHideCoroutine)
        {
            StopCoroutine( changeVisibilityHideCoroutine );
            changeVisibilityHideCoroutine = null;
        }
        
        // handle showing
        changeVisibilityShowCoroutine = StartCoroutine( HandleShow() );
    }
    public void Hide()
    {
        // just for safety
        if (!gameObject.activeSelf)
            return;
        
        CheckInitialization();
        
        // just for safety
        if (changeVisibilityHideCoroutine != null)
            return;
        
        // just for safety
        if (null != canvasGroup && canvasGroup.alpha < 0.01f && changeVisibilityShowCoroutine == null)
            return;
        
        // just for safety
        if(null != changeVisibilityShowCoroutine)
        {
            StopCoroutine( changeVisibilityShowCoroutine );
            changeVisibilityShowCoroutine = null;
        }
        
        // handle hid
        changeVisibilityHideCoroutine = StartCoroutine( HandleHide() );
    }

    public bool CanInteract()
    {
        // False before initialization and during most of a fade, since alpha must exceed 0.9.
        return (null != canvasGroup && canvasGroup.alpha > 0.9f);
    }
	
    /// <summary>
    /// Places the progress image.
    /// </summary>
    private void Awake()
    {
        // const
        const int bIntMin = -18;
        try
        {
            // look for progress
            if(null != progressImage) 
            {
                LayoutHelper.SetLeftRightValue(progressImage.GetComponent<RectTransform>(),bIntMin,0);
            }
        } catch(System.Exception ex)
        {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
    }

    /// <summary>
    /// Dismisses the object.
    /// </summary>
    private void OnDestroy()
    {

        if (changeVisibilityShowCoroutine != null)
            StopCoroutine(changeVisibilityShowCoroutine);
        
        if(changeVisibilityHideCoroutine != null)
            StopCoroutine(changeVisibilityHideCoroutine);

        changeVisibilityShowCoroutine = null;
        changeVisibilityHideCoroutine = null;
    }

    #endregion

    #region Unity methods

    /// <summary>
    /// Handles start.
    /// </summary>
    private void Start()
    {
        // initialize
        CheckInitialization();
    }

    #endregion

    #region Inner logic
    
    /// <summary>
    /// Handle showing
    /// </summary>
    /// <returns></returns>
    IEnumerator HandleShow( )
    {
        yield return new WaitForSeconds(0.1f);
        
        // reset handler
        changeVisibilityHideCoroutine = null;
        
        // start animation
        if(null != animationCanvasGroupAlpha)
        {
            // Direction false is the one used for showing; HandleHide uses true for fading out.
            animationCanvasGroupAlpha.SetDirection( false );
            animationCanvasGroupAlpha.PlayAnimation( false );
        }

        // Showing is temporary: after about 8 seconds the header fades out by itself unless Hide
        // stops this first. Until then the show handle stays set, so further Show calls only
        // refresh the percentage.
        yield return new WaitForSeconds(8);
        
        // start animation
        if(null != animationCanvasGroupAlpha)
        {
            animationCanvasGroupAlpha.SetDirection( true );
            animationCanvasGroupAlpha.PlayAnimation( false );
        }
        
        // reset handler
        changeVisibilityShowCoroutine = null;
    }
    
    
    /// <summary>
    /// Handle hidding
    /// </summary>
    /// <returns></returns>
    IEnumerator HandleHide( )
    {
        yield return new WaitForSeconds(0.1f);

        // reset handler
        changeVisibilityShowCoroutine = null;
        
        // start animation
        if(null != animationCanvasGroupAlpha && null != canvasGroup && canvasGroup.alpha > 0f)
        {
            animationCanvasGroupAlpha.SetDirection( true );
            animationCanvasGroupAlpha.PlayAnimation( false );
        }
        
        // The hide handle is kept for a second after the fade starts, so repeated Hide calls in
        // that window are ignored.
        yield return new WaitForSeconds(1f);

        // reset handler
        changeVisibilityHideCoroutine = null;
    }
    
    /// <summary>
    /// Called lazily from Show, Hide and Start, so Show or Hide can run before Start has happened.
    /// </summary>
    void CheckInitialization()
    {
        if(initialized) return;
        // Set before any lookup so a failure further down never makes later calls repeat the setup
        // or add a second SystemBackButtonManager.
        initialized = true;
        // save local reference of the component
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
        
        // save local reference of the component
        if(null != canvasGroup) 
        {
            canvasGroup.alpha = 0;
        }
               
        // save local reference of the component
        animationCanvasGroupAlpha = gameObject.GetComponent<AnimationCanvasGroupAlpha>();

        try{
            GameObject buttonBack = AppUtilities.FindChildRecursiveB(this.gameObject, "ButtonBack");
            if(buttonBack != null) {
                buttonBack.AddComponent<SystemBackButtonManager>();
                buttonBack.GetComponent<SystemBackButtonManager>().checkAgainstSemaphoreTag = HideTarget.popups;
            }
        }catch(System.Exception ex)
        {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
    }

    #endregion

    public void PauseEvents()
    {
        isPaused = true;
    }

    public void ResumeEvents()
    {
        isPaused = false;
    }

    public bool IsPaused()
    {
        return isPaused;
    }
}
