/*
 * Shows one dialogue line as a title that fades in and out through a CanvasGroup, optionally typed
 * out letter by letter. Initialize must run before AppearAnimation: it resolves percent tokens,
 * capitalizes the text and hands it to both text components.
 */
using TMPro;
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class DialogTitleManager : MonoBehaviour
{
  public bool textTypeAnimation = true;
  public TextMeshProUGUI textBody;
  public TextMeshProUGUI textBodyTypeAnimation;
  public static float animationAppearFadeTime = 1f;
  public static float animationDisappearFadeTime = 1f;
  private DialogueCommand step;
  private CanvasGroup canvasGroup;
  

    private void Awake() {

        canvasGroup = base.gameObject.GetComponent<CanvasGroup>();
        // Starts hidden so the fade in AppearAnimation is what reveals it.
        canvasGroup.alpha = 0f;
        if (textTypeAnimation) {
            // The static text still gets set in Initialize but stays transparent, so only the
            // typed copy shows.
            textBody.alpha = 0f;
            return;
        }
        textBodyTypeAnimation.gameObject.SetActive(false);
    }
    

    private bool InputDataIsValid() {
        bool result;
        if (step == null)
        {
            AppUtilities.DiscardNoticeJ("DialogTitleManager.InputDataIsValid() - step is null.");
            result = false;
        }
        else
        {
            result = true;
        }
        return result;
    }
    

    private void OnDestroy()
    {
        // Stops a running fade so it no longer drives this group once the object is gone.
        canvasGroup.DOKill(false);
    }

    public static float GetDisappearAnimationLength()
    {
        return DialogTitleManager.animationDisappearFadeTime;
    }

    public void Initialize(DialogueCommand newStep)
    {
        step = newStep;

        // A null step stops here and leaves both texts as they were.
        if (!InputDataIsValid())
        {
            return;
        }

        string text = StoryVariables.ResolvePercentTokens(newStep.GetSelectedLanguageText());

        text = AppUtilities.CapitalizeFirst(text);
        textBody.SetText(text, true);

        if (textTypeAnimation)
        {
            textBodyTypeAnimation.GetComponent<AnimationTextType>().Initialize(text);
        }
    }

    public void AppearAnimation()
    {
        if (textTypeAnimation)
        {
            StartCoroutine(this.PlayTypeAnimationDelayed());
        }

        canvasGroup.DOFade(1f, animationAppearFadeTime);
    }

    public void DisappearAnimation()
    {
        this.canvasGroup.DOFade(0f, animationDisappearFadeTime);
    }

    private IEnumerator PlayTypeAnimationDelayed()
    {
        // The fade starts at once while typing waits: a cached value of 1 gives a 0.2 s delay.
        yield return new WaitForSeconds(0.2f * GameBalanceConfig.Instance.GetCachedFloat1());
        textBodyTypeAnimation.GetComponent<AnimationTextType>().PlayAnimation();
    }
}
