/*
 * Runs a text-entry dialog step. Awake hides the panel by zeroing its CanvasGroup alpha, and
 * OnEnable and Initialize fade it in. Initialize fills the title and placeholder from the step,
 * can spawn the player or an NPC portrait under characterPivot, and focuses the input field a few
 * frames later. When editing ends, OnEndEdit broadcasts the typed text, or the placeholder, as a
 * string event. The placeholder is also kept in a static field shared by every instance, and
 * OnDestroy stops tweens and destroys the spawned character managers.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DialogReadInputManager : MonoBehaviour
{
    /// <summary>
    /// Event name used by every dispatch in OnEndEdit; the payload is the answer string.
    /// </summary>
    public const string onDialogReadInputEndEdit = "OnDialogReadInputEndEdit";
    /// <summary>
    /// When true, the placeholder is blanked on screen and is never sent as a fallback answer.
    /// </summary>
    public bool disablePlaceholderText = true;
    public const float fadeInTime = 0.4f;
    public const float fadeOutTime = 0.5f;
    public TextMeshProUGUI textTitle;
    public TextMeshProUGUI textPlaceholder;
    public TextMeshProUGUI textInput;
    public TMP_InputField inputField;
    public GameObject characterPivot;
    private NonPlayerCharacterManager nonPlayerCharacterManager;
    private PlayerCharacterManager playerCharacterManager;
    private CanvasGroup canvasGroup;
    
    private Vector2 characterOffset = new Vector2(0f, 0f);
    private List<AssetStoryNpc> storyNpcs = new List<AssetStoryNpc>();

    /// <summary>
    /// Static, so GetPlaceholderText returns the value from the most recent Initialize on any
    /// instance; it is stored even when the placeholder is hidden.
    /// </summary>
    private static string placeholderText = "";
    
    private void Start()
    {
        
    }

    private void OnEnable()
    {
        FadeIn();
    }

    /// <summary>
    /// Waits for three end-of-frame points before activating and selecting the field, so focus is
    /// taken only after three frames have rendered following Initialize.
    /// </summary>
    private IEnumerator InputFieldActivationCoroutine()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        inputField.ActivateInputField();
        inputField.Select();
    }

    private void FadeIn()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(1f, fadeInTime);
        }
    }

    public void DisappearAnimation()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOFade(0f, fadeOutTime);
        }
    }

    /// <summary>
    /// Only text longer than two characters is sent. With the placeholder disabled, typing "Al"
    /// sends nothing. With it enabled, the same input sends the placeholder text instead.
    /// </summary>
    public void OnEndEdit()
    {
        if (disablePlaceholderText)
        {
            if (textInput.text.Length > 2)
            {
                EventDispatcher.Instance.DispatchStringPayload(onDialogReadInputEndEdit, textInput.text);
            }
        }
        else
        {
            if (textInput.text.Length > 2)
            {
                EventDispatcher.Instance.DispatchStringPayload(onDialogReadInputEndEdit, textInput.text);
            }
            else
            {
                EventDispatcher.Instance.DispatchStringPayload(onDialogReadInputEndEdit, textPlaceholder.text);
            }
        }
        
    }
    
    /// <summary>
    /// Alpha starts at 0 here so the fades in OnEnable and Initialize begin from an invisible
    /// panel; without a CanvasGroup every fade is skipped.
    /// </summary>
    private void Awake()
    {
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
        if (null != canvasGroup)
        {
            canvasGroup.alpha = 0f;
        }
    }

    private void OnDestroy()
    {
        if (null != canvasGroup)
        {
            canvasGroup.DOKill();
        }
        if (null != nonPlayerCharacterManager)
        {
            Destroy(nonPlayerCharacterManager);
            nonPlayerCharacterManager = null;
        }
        if (null != playerCharacterManager)
        {
            Destroy(playerCharacterManager);
            playerCharacterManager = null;
        }

        storyNpcs = null;
    }

    /// <summary>
    /// An empty ShowValue shows no character. "player" (exact, case-sensitive match) shows the
    /// current avatar, and any other value is treated as an NPC id or alias.
    /// </summary>
    public void Initialize(DialogReadInputStep choiceMeta, SaveStateSync gameSaveData, List<AssetStoryNpc> _storyNpcs)
    {
        storyNpcs = _storyNpcs;
        
        LayoutHelper.ForceAnchorOffset(gameObject.GetComponent<RectTransform>(), characterOffset);

        FadeIn();
        
        textInput.SetText("");
        textTitle.SetText(choiceMeta.GetTitleLine46());
        placeholderText = choiceMeta.GetPlaceholderLine15();
        if (disablePlaceholderText == true)
        {
            textPlaceholder.SetText("");
        }
        else
        {
            textPlaceholder.SetText(choiceMeta.GetPlaceholderLine15());
        }

        if (choiceMeta.ShowValue.Length > 0)
        {
            if (choiceMeta.ShowValue.Equals("player"))
            {
                GameObject pcmanager = Instantiate(AssetsManager.Instance.playerCharacterPrefab);
                LayoutHelper.ForceAnchor(pcmanager.GetComponent<RectTransform>(), ScreenAnchor.BottomCenter);
                pcmanager.transform.SetParent(characterPivot.transform, false);
                playerCharacterManager = pcmanager.GetComponent<PlayerCharacterManager>();
                playerCharacterManager.InitializeFromSaveData(gameSaveData.Data.GetCurrentAvatar(), SideAlignment.center, null);
                playerCharacterManager.AnimateAppearance(StoryAnimation.animationChoiceMetaAppearFromLeft);
            }
            else
            {  
                string cname = choiceMeta.ShowValue;
                try
                {
                    // If alias resolution or the lookup throws, the catch logs the exception and
                    // cname keeps the last value assigned to it, so an NPC is still spawned.
                    cname = gameSaveData.Data.ResolveAlias(choiceMeta.ShowValue);

                    // if NPC id not defined, replace with a matching NPC mapping
                    if (null != storyNpcs && null == AssetQueries.GetCharacter(cname, ""))
                    {
                        // Only runs when the name matches no character; it scans every story NPC's
                        // mappings. The break leaves only the inner loop, so later NPCs are still
                        // compared against the replaced name.
                        for (int i = 0; i < storyNpcs.Count; i++)
                        {
                            if (null != storyNpcs[i])
                            {
                                for (int j = 0; j < storyNpcs[i].mappings.Count; j++)
                                {
                                    if (storyNpcs[i].mappings[j].Equals(cname))
                                    {
                                        AppUtilities.DiscardNoticeB("Character " + cname + " not found, replacing with " + storyNpcs[i].id);
                                        cname = storyNpcs[i].id;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    
                }
                catch (Exception e)
                {
                    AppUtilities.LogExceptionWithPrefix(e);
                }

                GameObject npcmanager = Instantiate(AssetsManager.Instance.nonPlayerCharacterPrefab);
                LayoutHelper.ForceAnchor(npcmanager.GetComponent<RectTransform>(), ScreenAnchor.BottomCenter);
                npcmanager.transform.SetParent(characterPivot.transform, false);
                nonPlayerCharacterManager = npcmanager.GetComponent<NonPlayerCharacterManager>();
                // Uses the resolved or remapped name together with the save data's filtered NPC
                // pool.
                nonPlayerCharacterManager.Initialize(cname, gameSaveData.Data.FilterNpcPool(), SlideDirection.center);
                nonPlayerCharacterManager.AnimateAppearance(StoryAnimation.animationChoiceMetaAppearFromRight);
                
            }
        }

        // Started last, so focusing waits on all of the setup above.
        StartCoroutine(InputFieldActivationCoroutine());
    }

    /// <summary>
    /// Returns the placeholder from the latest Initialize, or an empty string before any call.
    /// </summary>
    public static string GetPlaceholderText()
    {
        return placeholderText;
    }
}
