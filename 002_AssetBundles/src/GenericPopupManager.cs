/*
 * Drives a reusable popup dialog with a title, a body, up to six buttons, and optional diamond,
 * energy and star displays. Each Show method activates the object first, so OnEnable resets every
 * element to a default layout and wires every button to Hide; the Show method then turns on the
 * buttons its layout needs. Callers attach extra click actions through the chained
 * SetOnClickListener methods. Deactivation through Hide or HideSilent runs OnDisable, which strips
 * all button listeners and restores font sizes, so each showing starts clean. Star and
 * close-button changes are deferred to Update so that OnEnable's reset does not undo them.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericPopupManager : MonoBehaviour
{
    /// <summary>
    /// Event name that OnEnable subscribes to and OnDisable unsubscribes from; when it fires, the
    /// popup closes through Hide.
    /// </summary>
    public const string onSystemBackButton = "OnSystemBackButton";
    /// <summary>
    /// Event name that Hide dispatches, with a payload of 0f, just before deactivating the popup.
    /// </summary>
    public const string onGenericPopupManagerHide = "OnGenericPopupManagerHide";

    public Button buttonClose;
    public Button buttonNegative;
    public Button buttonPositive;
    public Button buttonOptional1;
    public Button buttonOptional2;
    public Button buttonOptional3;

    public TMPro.TextMeshProUGUI textBody;
    public TMPro.TextMeshProUGUI textTitle;
    public TMPro.TextMeshProUGUI textButtonPositive;
    public TMPro.TextMeshProUGUI textButtonNegative;
    public TMPro.TextMeshProUGUI textButtonOptional1;
    public TMPro.TextMeshProUGUI textButtonOptional2;
    public TMPro.TextMeshProUGUI textButtonOptional3;

    public GameObject imageDiamonds;
    public TMPro.TextMeshProUGUI textDiamonds;
    /// <summary>
    /// A value of -1 means no diamond display is pending; any value of 0 or more is re-shown by
    /// OnEnable. OnDisable sets it back to -1.
    /// </summary>
    private int diamondsAmount = -1;

    public GameObject imageEnergy;
    public TMPro.TextMeshProUGUI textEnergy;
    private int energyAmount = -1;
    
    public GameObject imageStarsDecor;
    public StarRatingSelector stars;
    public GameObject starsSpacing;

    private UnityEngine.Events.UnityAction actionPositive = null;
    private UnityEngine.Events.UnityAction actionNegative = null;
    private UnityEngine.Events.UnityAction actionClose = null;
    private UnityEngine.Events.UnityAction actionOptional1 = null;
    private UnityEngine.Events.UnityAction actionOptional2 = null;
    private UnityEngine.Events.UnityAction actionOptional3 = null;

    /// <summary>
    /// Fallback body size. Awake overwrites it with the body text's real size, and OnDisable
    /// restores the body text to it.
    /// </summary>
    private int originalBodyTextSize = 28;
    /// <summary>
    /// Fixed value that OnDisable writes back to the button texts' fontSizeMax. It is not read from
    /// the texts themselves.
    /// </summary>
    private int originalButtonsTextMaxSize = 42;
    /// <summary>
    /// Stays -1 until SetMaxButtonsTextsSize receives a value of 0 or more. OnDisable restores
    /// button sizes only when this is 0 or more, then sets it back to -1.
    /// </summary>
    private int maxButtonsTextSize = -1;

    /// <summary>
    /// Set by ShowStars and consumed by the next Update while the popup is active.
    /// </summary>
    private bool showStars = false;

    private bool hideCloseButton = false;

    public void OnSystemBackButton()
    {
        this.Hide();
    }
    
    /// <summary>
    /// Runs every time the popup is activated, which includes inside each Show method before it
    /// sets any text. Stars, diamonds and energy are hidden. Only the positive and close buttons
    /// are visible, and every button gets Hide as a click listener, so any click closes the popup
    /// in addition to any action attached to it.
    /// </summary>
    private void OnEnable()
    {
        if (null != this.imageStarsDecor)
        {
            this.imageStarsDecor.SetActive(false);
        }
        
        if (null != this.starsSpacing)
        {
            this.starsSpacing.SetActive(false);
        }
        
        if (null != this.stars)
        {
            this.stars.gameObject.SetActive(false);
        }
        
        if (null != this.imageDiamonds)
        {
            imageDiamonds.SetActive(false);
            // The diamond image's parent is hidden as well, matching ShowDiamonds, which turns the
            // parent on. The energy image's parent is not touched here.
            this.imageDiamonds.transform.parent.gameObject.SetActive(false);
        }
        
        if (null != this.imageEnergy)
        {
            this.imageEnergy.SetActive(false);
        }

        if (null != this.textDiamonds)
        {
            this.textDiamonds.gameObject.SetActive(false);
        }
        
        if (null != this.textEnergy)
        {
            this.textEnergy.gameObject.SetActive(false);
        }
        
        if (null != this.buttonPositive)
        {
            this.buttonPositive.gameObject.SetActive(true);
            this.buttonPositive.onClick.AddListener(this.Hide);
        }

        if (null != this.buttonNegative)
        {
            this.buttonNegative.gameObject.SetActive(false);
            this.buttonNegative.onClick.AddListener(this.Hide);
        }

        if (null != this.buttonOptional1)
        {
            this.buttonOptional1.gameObject.SetActive(false);
            this.buttonOptional1.onClick.AddListener(this.Hide);
        }

        if (null != this.buttonOptional2)
        {
            this.buttonOptional2.gameObject.SetActive(false);
            this.buttonOptional2.onClick.AddListener(this.Hide);
        }

        if (null != this.buttonOptional3)
        {
            this.buttonOptional3.gameObject.SetActive(false);
            this.buttonOptional3.onClick.AddListener(this.Hide);
        }
        
        if (null != this.buttonClose)
        {
            this.buttonClose.gameObject.SetActive(true);
            this.buttonClose.onClick.AddListener(this.Hide);
        }

        // Restores a diamond or energy display that was requested while the popup was inactive.
        // ShowDiamonds may have turned the objects on, but the lines above just hid them again, so
        // the stored amount is replayed here.
        if (0 <= this.diamondsAmount)
        {
            this.ShowDiamonds(this.diamondsAmount);
        }

        if (0 <= this.energyAmount)
        {
            this.ShowEnergy(this.energyAmount);
        }
        
        EventDispatcher.Instance.RegisterListener(onSystemBackButton, this.OnSystemBackButton);
    }        

    /// <summary>
    /// Any button listener added by a SetOnClickListener method lasts only until the next
    /// deactivation, because RemoveAllListeners clears those listeners along with the Hide
    /// listeners. Callers must attach their actions again for each showing.
    /// </summary>
    private void OnDisable()
    {
        this.diamondsAmount = -1;
        this.energyAmount = -1;
        
        if (null != this.buttonPositive)
        {
            this.buttonPositive.onClick.RemoveAllListeners();
        }
        
        if (null != this.buttonNegative)
        {
            this.buttonNegative.onClick.RemoveAllListeners();
        }

        if (null != this.buttonOptional1)
        {
            this.buttonOptional1.onClick.RemoveAllListeners();
        }
        
        if (null != this.buttonOptional2)
        {
            this.buttonOptional2.onClick.RemoveAllListeners();
        }

        if (null != this.buttonOptional3)
        {
            this.buttonOptional3.onClick.RemoveAllListeners();
        }
        
        if (null != this.buttonClose)
        {
            this.buttonClose.onClick.RemoveAllListeners();
        }

        if (null != this.textBody)
        {
            this.textBody.fontSize = this.originalBodyTextSize;
        }
        
        // When quitting, this returns before resetting the button text sizes and before touching
        // EventDispatcher.Instance. Listeners are already cleared above.
        if (AppManager.isQuitting)
        {
            return;
        }
        
        // The restore happens only if SetMaxButtonsTextsSize applied a size of 0 or more, so
        // button texts that were never changed keep whatever size they already had.
        if (null != this.textButtonPositive && 0 <= this.maxButtonsTextSize)
        {
            this.textButtonPositive.fontSizeMax = this.originalButtonsTextMaxSize;
        }

        if (null != this.textButtonNegative && 0 <= this.maxButtonsTextSize)
        {
            this.textButtonNegative.fontSizeMax = this.originalButtonsTextMaxSize;
        }
        
        this.maxButtonsTextSize = -1;

        EventDispatcher.Instance.UnregisterHandler(onSystemBackButton, this.OnSystemBackButton);
    }

    /// <summary>
    /// Drops the references to the caller's callbacks so that the destroyed component no longer
    /// holds them.
    /// </summary>
    private void OnDestroy()
    {
        this.actionPositive = null;
        this.actionNegative = null;
        this.actionClose = null;
        this.actionOptional1 = null;
        this.actionOptional2 = null;
        this.actionOptional3 = null;
    }

    /// <summary>
    /// Stores the action and adds CallActionPositive as a listener, then returns this so calls can
    /// be chained. Each call adds one more listener. The click runs whichever action was stored
    /// last, and a null action makes the click do nothing beyond Hide.
    /// </summary>
    public GenericPopupManager SetOnClickListenerButtonPositive(UnityEngine.Events.UnityAction action)
    {
        this.actionPositive = action;

        if (null != this.buttonPositive)
        {
            this.buttonPositive.onClick.AddListener(this.CallActionPositive);
        }

        return this;
    }

    public GenericPopupManager SetOnClickListenerButtonNegative(UnityEngine.Events.UnityAction action)
    {
        this.actionNegative = action;

        if (null != this.buttonNegative)
        {
            this.buttonNegative.onClick.AddListener(this.CallActionNegative);
        }

        return this;
    }

    public GenericPopupManager SetOnClickListenerButtonClose(UnityEngine.Events.UnityAction action)
    {
        this.actionClose = action;

        if (null != this.buttonClose)
        {
            this.buttonClose.onClick.AddListener(this.CallActionClose);
        }

        return this;
    }

    public GenericPopupManager SetOnClickListenerButtonOptional1(UnityEngine.Events.UnityAction action)
    {
        this.actionOptional1 = action;

        if (null != this.buttonOptional1)
        {
            this.buttonOptional1.onClick.AddListener(this.CallActionOptional1);
        }

        return this;
    }

    public GenericPopupManager SetOnClickListenerButtonOptional2(UnityEngine.Events.UnityAction action)
    {
        this.actionOptional2 = action;

        if (null != this.buttonOptional2)
        {
            this.buttonOptional2.onClick.AddListener(this.CallActionOptional2);
        }

        return this;
    }

    public GenericPopupManager SetOnClickListenerButtonOptional3(UnityEngine.Events.UnityAction action)
    {
        this.actionOptional3 = action;

        if (null != this.buttonOptional3)
        {
            this.buttonOptional3.onClick.AddListener(this.CallActionOptional3);
        }

        return this;
    }

    /// <summary>
    /// Routes both the negative button and the close button to the negative action. The close
    /// action is left unchanged, so a close action set separately would also run on a close click.
    /// </summary>
    public GenericPopupManager SetOnClickListenerButtonNegativeAndClose(UnityEngine.Events.UnityAction action)
    {
        this.actionNegative = action;

        if (null != this.buttonNegative)
        {
            this.buttonNegative.onClick.AddListener(this.CallActionNegative);
        }

        if (null != this.buttonClose)
        {
            this.buttonClose.onClick.AddListener(this.CallActionNegative);
        }

        return this;
    }

    /// <summary>
    /// Only records the request. Update applies it on the next frame while the popup is active,
    /// after OnEnable has re-shown the close button. If the popup is inactive, the request waits
    /// until it is next shown.
    /// </summary>
    public void HideCloseButton()
    {
        this.hideCloseButton = true;
    }

    /// <summary>
    /// Hides the close button immediately. Calling this before a Show method has no lasting effect,
    /// because OnEnable re-activates the close button.
    /// </summary>
    public void _HideCloseButton()
    {
        if (null != this.buttonClose)
        {
            this.buttonClose.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Deferred for the same reason as HideCloseButton: OnEnable hides the star elements, so they
    /// are turned on in Update instead. Returns this for chaining.
    /// </summary>
    public GenericPopupManager ShowStars()
    {
        this.showStars = true;
        return this;
    }

    /// <summary>
    /// Each flag is cleared before it is acted on, so each request applies exactly once per call,
    /// on the first frame the popup is active.
    /// </summary>
    public void Update()
    {
        if (this.gameObject.activeSelf)
        {
            if (this.showStars)
            {
                this.showStars = false;
                this.ShowStarsIfThere();              
            }

            if (this.hideCloseButton)
            {
                this.hideCloseButton = false;
                this._HideCloseButton();
            }
        }
    }

    /// <summary>
    /// Sets the static flag so that OnDisable calls made during shutdown skip the button-size
    /// restore and the EventDispatcher.Instance access.
    /// </summary>
    private void OnApplicationQuit()
    {
        AppManager.isQuitting = true;
    }

    /// <summary>
    /// Hides the optional elements before the first frame and records the body font size as the
    /// restore value. The cast to int truncates, so a size of 28.7 is stored as 28.
    /// </summary>
    private void Awake()
    {
        if (null != this.imageStarsDecor)
        {
            this.imageStarsDecor.SetActive(false);
        }

        if (null != this.starsSpacing)
        {
            this.starsSpacing.SetActive(false);
        }
        
        if (null != this.stars)
        {
            this.stars.gameObject.SetActive(false);
        }
        
        if (null != this.imageDiamonds)
        {
            this.imageDiamonds.SetActive(false);
            this.imageDiamonds.transform.parent.gameObject.SetActive(false);
        }
        
        if (null != this.imageEnergy)
        {
            this.imageEnergy.SetActive(false);
        }

        if (null != this.textDiamonds)
        {
            this.textDiamonds.gameObject.SetActive(false);
        }
        
        if (null != this.textEnergy)
        {
            this.textEnergy.gameObject.SetActive(false);
        }

        if (null != this.textBody)
        {
            this.originalBodyTextSize = (int)this.textBody.fontSize;
        }
    }

    private void ShowStarsIfThere()
    {
        if (null != this.imageStarsDecor)
        {
            this.imageStarsDecor.SetActive(true);
        }
        
        if (null != this.starsSpacing)
        {
            this.starsSpacing.SetActive(true);
        }
        
        if (null != this.stars)
        {
            this.stars.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Each CallAction method is the listener that the matching SetOnClickListener adds. The method
    /// reads its field at click time and does nothing if that field is null.
    /// </summary>
    private void CallActionPositive()
    {
        if (null != this.actionPositive)
        {
            this.actionPositive();
        }
    }

    private void CallActionNegative()
    {
        if (null != this.actionNegative)
        {
            this.actionNegative();
        }
    }

    private void CallActionClose()
    {
        if (null != this.actionClose)
        {
            this.actionClose();
        }
    }

    private void CallActionOptional1()
    {
        if (null != this.actionOptional1)
        {
            this.actionOptional1();
        }
    }

    private void CallActionOptional2()
    {
        if (null != this.actionOptional2)
        {
            this.actionOptional2();
        }
    }

    private void CallActionOptional3()
    {
        if (null != this.actionOptional3)
        {
            this.actionOptional3();
        }
    }

    /////////////////////////////
    ////ONE BUTTON POSITIVE//////
    /////////////////////////////
    
    public void ShowOneButton(string titleMarkdownString, string bodyMarkdownString, string positiveButtonMarkdownString)
    {
        // Activation comes first so that OnEnable has already reset the layout before the texts
        // are set. The body, title and positive-button texts must be assigned, because they are
        // used here without null checks. If the popup is already active, OnEnable does not run, so
        // buttons shown by an earlier call stay visible.
        this.gameObject.SetActive(true);
        this.textBody.SetText(bodyMarkdownString);
        this.textTitle.SetText(titleMarkdownString);
        this.textButtonPositive.SetText(positiveButtonMarkdownString);
    }

    /////////////////////////////
    ////TWO BUTTONS POSITIVE/////
    /////////////////////////////
    
    public void ShowTwoButtons(string titleMarkdownString, string bodyMarkdownString, string positiveButtonMarkdownString, string negativeButtonMarkdownString)
    {
        this.gameObject.SetActive(true);
        // The negative button is shown after activation, because OnEnable hides it. The negative
        // text must be assigned.
        this.buttonNegative.gameObject.SetActive(true);
        this.textBody.SetText(bodyMarkdownString);
        this.textTitle.SetText(titleMarkdownString);
        this.textButtonPositive.SetText(positiveButtonMarkdownString);
        this.textButtonNegative.SetText(negativeButtonMarkdownString);
    }
    
    /////////////////////////////
    ////THREE BUTTONS POSITIVE////
    /////////////////////////////

    public void ShowThreeButtons(string titleMarkdownString, string bodyMarkdownString, string positiveButtonMarkdownString, string optional1ButtonMarkdownString, string optional2ButtonMarkdownString)
    {
        this.gameObject.SetActive(true);
        // Uses the optional1 and optional2 buttons, not the negative one, together with the
        // positive button that OnEnable already showed. All four of these button and text
        // references must be assigned.
        this.buttonOptional1.gameObject.SetActive(true);
        this.buttonOptional2.gameObject.SetActive(true);
        this.textBody.SetText(bodyMarkdownString);
        this.textTitle.SetText(titleMarkdownString);
        this.textButtonPositive.SetText(positiveButtonMarkdownString);
        this.textButtonOptional1.SetText(optional1ButtonMarkdownString);
        this.textButtonOptional2.SetText(optional2ButtonMarkdownString);
    }

    /////////////////////////////
    ////FOUR BUTTONS POSITIVE////
    /////////////////////////////

    public void ShowFourButtons(string titleMarkdownString, string bodyMarkdownString, string positiveButtonMarkdownString, string optional1ButtonMarkdownString, string optional2ButtonMarkdownString, string optional3ButtonMarkdownString)
    {
        this.gameObject.SetActive(true);
        // Uses the same layout as ShowThreeButtons with optional3 added, for four visible buttons
        // in total.
        this.buttonOptional1.gameObject.SetActive(true);
        this.buttonOptional2.gameObject.SetActive(true);
        this.buttonOptional3.gameObject.SetActive(true);
        this.textBody.SetText(bodyMarkdownString);
        this.textTitle.SetText(titleMarkdownString);
        this.textButtonPositive.SetText(positiveButtonMarkdownString);
        this.textButtonOptional1.SetText(optional1ButtonMarkdownString);
        this.textButtonOptional2.SetText(optional2ButtonMarkdownString);
        this.textButtonOptional3.SetText(optional3ButtonMarkdownString);
    }

    /// <summary>
    /// This tells listeners that the popup closed, then deactivates it, which clears the buttons'
    /// listeners in OnDisable.
    /// </summary>
    public void Hide()
    {
        EventDispatcher.Instance.Dispatch(onGenericPopupManagerHide, 0f);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Deactivates without dispatching the hide event. OnDisable still runs, so listeners are
    /// cleared and font sizes are restored exactly as they are with Hide.
    /// </summary>
    public void HideSilent()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the positive and close buttons that OnEnable turned on. With no visible button, the
    /// popup can then be closed only by the back-button event or by a call to Hide or HideSilent.
    /// </summary>
    public void ShowNoButtons(string titleMarkdownString, string bodyMarkdownString)
    {
        this.gameObject.SetActive(true);
        this.textBody.SetText(bodyMarkdownString);
        this.textTitle.SetText(titleMarkdownString);
        if (null != this.buttonPositive)
        {
            this.buttonPositive.gameObject.SetActive(false);
        }

        if (null != this.buttonClose)
        {
            this.buttonClose.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Storing the amount lets OnEnable replay this display if the call happens before the popup is
    /// shown. A positive amount gets a plus sign, so 5 shows "+5", while 0 shows "0" and -3 shows
    /// "-3". An amount of -1 is displayed but is not replayed on the next activation.
    /// </summary>
    public void ShowDiamonds(int diamondsAmount)
    {
        this.diamondsAmount = diamondsAmount;
        
        if (null != this.imageDiamonds)
        {
            this.imageDiamonds.transform.parent.gameObject.SetActive(true);
            this.imageDiamonds.SetActive(true);
        }
        
        if (null != this.textDiamonds)
        {
            this.textDiamonds.gameObject.SetActive(true);
            
            if (0 < diamondsAmount)
            {
                this.textDiamonds.SetText("+" + diamondsAmount.ToString());                
            }
            else
            {
                this.textDiamonds.SetText(diamondsAmount.ToString());                
            }            
        }
    }

    /// <summary>
    /// Works the same way as ShowDiamonds: an energy amount of 12 shows "+12". This method
    /// activates the energy image's parent, but OnEnable hides only the energy image and its text,
    /// not that parent.
    /// </summary>
    public void ShowEnergy(int energyAmount)
    {
        this.energyAmount = energyAmount;
        
        if (null != this.imageEnergy)
        {
            this.imageEnergy.transform.parent.gameObject.SetActive(true);
            this.imageEnergy.SetActive(true);
        }
        
        if (null != this.textEnergy)
        {
            this.textEnergy.gameObject.SetActive(true);
            
            if (0 < energyAmount)
            {
                this.textEnergy.SetText("+" + energyAmount.ToString());                
            }
            else
            {
                this.textEnergy.SetText(energyAmount.ToString());                
            }            
        }
    }

    /// <summary>
    /// Shows both values with the same sign rule, so (10, 0) displays "+10" and "0". Both amounts
    /// are stored, so both are replayed if the popup is activated afterwards.
    /// </summary>
    public void ShowDiamondsAndEnergy(int diamondsAmount, int energyAmount)
    {
        this.diamondsAmount = diamondsAmount;
        this.energyAmount = energyAmount;
        
        this.ShowDiamonds(diamondsAmount);
        this.ShowEnergy(energyAmount);
    }

    /// <summary>
    /// Changes only the body text. OnDisable resets it to the size recorded in Awake, so the change
    /// lasts for the current showing only.
    /// </summary>
    public void SetFontSize(int size)
    {
        if (null != this.textBody)
        {
            this.textBody.fontSize = size;
        }
    }
    
    /// <summary>
    /// Caps the automatic font size of the positive and negative button texts only; the optional
    /// buttons are unaffected. A negative value is stored but applies nothing, and OnDisable then
    /// skips the restore to 42.
    /// </summary>
    public void SetMaxButtonsTextsSize(int maxSize)
    {
        this.maxButtonsTextSize = maxSize;

        if (null != this.textButtonPositive && 0 <= this.maxButtonsTextSize)
        {
            this.textButtonPositive.fontSizeMax = this.maxButtonsTextSize;
        }

        if (null != this.textButtonNegative && 0 <= this.maxButtonsTextSize)
        {
            this.textButtonNegative.fontSizeMax = this.maxButtonsTextSize;
        }
    }
    
}
