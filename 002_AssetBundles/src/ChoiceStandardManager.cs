/*
 * Drives one choice button in the story UI by setting its label, optionally resizing it, showing
 * at most one hint image, and flashing it to mark an automatic choice. Awake caches the normal and
 * highlighted sprites, which the flashing coroutine swaps between.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class ChoiceStandardManager : MonoBehaviour
{
    public TextMeshProUGUI choiceText;
    public Button button;
    /// <summary>
    /// Shared by every instance; it is split into five equal waits, so 0.5 gives 0.1 seconds per
    /// step.
    /// </summary>
    public static float autoChoiceAnimationTime = 0.5f;
    private Sprite originalSprite;
    private Sprite flashingSprite;
    public List<Image> hints;

    void Awake()
    {
        originalSprite = button.image.sprite;
        flashingSprite = button.spriteState.highlightedSprite;;
    }

    public void Initialize(string text, int heightNum = -1)
    {
        choiceText.SetText(text);

        // Only a positive height resizes; the default -1 keeps the current layout.
        if(heightNum > 0) LayoutHelper.RectSizeSetter(gameObject.GetComponent<RectTransform>(),heightNum);
    }

    public void Initialize(LocalizedTextTable choice, int heightNum = -1)
    {
        string text = choice.GetLocalizedStringQuinary();
        text = StoryVariables.ResolvePercentTokens(text);
         
        choiceText.SetText(text,true);

        if(heightNum > 0) LayoutHelper.RectSizeSetter(gameObject.GetComponent<RectTransform>(),heightNum);
    
        //非表示のもの
        try
        {
            if(hints != null && hints.Count > 0){
            // Every hint is hidden first, so a reused button never keeps a stale hint.
            for(int i = 0; i < hints.Count; i++){
                    hints[i].gameObject.SetActive(false);
            }
            // An out-of-range LastIndex, such as -1, leaves all hints hidden.
            if(choice.LastIndex >= 0 &&  choice.LastIndex <  hints.Count){
                hints[choice.LastIndex].gameObject.SetActive(true);
            }
           }
        }
        catch(System.Exception e){
            AppUtilities.LogExceptionWithPrefix(e); 
        }
    }

    public void ShowAutoChoiceAnimation()
    {
        StartCoroutine(ShowAutoChoiceAnimationCoroutine());
    }

    private IEnumerator ShowAutoChoiceAnimationCoroutine()
    {
        // Three flashes of the highlighted sprite, always ending back on the original sprite.
        button.image.sprite = flashingSprite;
        yield return new WaitForSeconds(autoChoiceAnimationTime / 5);
        button.image.sprite = originalSprite;
        yield return new WaitForSeconds(autoChoiceAnimationTime / 5);
        button.image.sprite = flashingSprite;
        yield return new WaitForSeconds(autoChoiceAnimationTime / 5);
        button.image.sprite = originalSprite;
        yield return new WaitForSeconds(autoChoiceAnimationTime / 5);
        button.image.sprite = flashingSprite;
        yield return new WaitForSeconds(autoChoiceAnimationTime / 5);
        button.image.sprite = originalSprite;
    }
}
