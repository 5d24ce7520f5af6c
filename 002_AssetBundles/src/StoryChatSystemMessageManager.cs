/*
 * Displays one story chat system message in a UI panel. Each render method reads a
 * RewardSheetLoader and puts its FirstText, passed through StoryVariables.ResolvePercentTokens,
 * into a TextMeshPro body. It then uses ThirdText as the key for AssetQueries.LoadStoryItem to
 * pick the icon sprite. The RenderStoryMessage methods and Initialize have the same body and
 * differ only in their names and in the boolean given to SetText. All of them write the same two
 * fields, so whichever method runs last decides what the panel shows, and OnDestroy clears the
 * icon's sprite when the component goes away.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StoryChatSystemMessageManager : MonoBehaviour
{
    /// <summary>
    /// Receives the resolved FirstText. Every render method dereferences it without a check, so it
    /// must be assigned, for example in the Inspector, before any method is called or a
    /// NullReferenceException is thrown.
    /// </summary>
    public TextMeshProUGUI body;
    /// <summary>
    /// Shows the sprite of the looked-up story item and is resized to it. When the lookup returns
    /// null, this Image keeps the sprite and size left by an earlier call, so reusing the panel can
    /// show the previous icon.
    /// </summary>
    public Image icon;
    /// <summary>
    /// The text is written before the icon lookup, so the body is updated even when no story item
    /// is found for ThirdText.
    /// </summary>
    public void RenderStoryMessage01(RewardSheetLoader sheet, StoryChatMessage message) {

        // The text property is assigned first, and the next line resolves the same source again
        // and passes it to SetText. The body therefore ends with the same string either way, and
        // ResolvePercentTokens runs twice per call.
        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        // The boolean is true here. Across the methods in this class, this argument is the one
        // thing that varies, so a caller choosing between them is choosing this flag.
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), true);
        // ThirdText is the lookup key. A null result is handled by the check below rather than by
        // an exception here, as far as this class is concerned.
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        // Without this check, a missing story item would throw on the sprite access. With it, the
        // icon simply keeps its previous state.
        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            // SetNativeSize sizes the Image's rect from the sprite. For example, with pixels per
            // unit matching the canvas reference, a 64 by 48 pixel sprite gives a 64 by 48 rect,
            // which replaces any size set in the layout.
            icon.SetNativeSize();
        }
    }
    /// <summary>
    /// Same steps as RenderStoryMessage01, with the flag set to true.
    /// </summary>
    public void RenderStoryMessage02(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), true);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    public void RenderStoryMessage03(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), true);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    /// <summary>
    /// Same steps as RenderStoryMessage01, but SetText receives false. Methods 04, 05, 08, 10, 11,
    /// 12, 14, 16, 18, 19, 20, 23 to 26 and 28 share this value.
    /// </summary>
    public void RenderStoryMessage04(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        // This false is the only line that sets this method apart from RenderStoryMessage01.
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), false);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    /// <summary>
    /// Identical to RenderStoryMessage04, including the false flag.
    /// </summary>
    public void RenderStoryMessage05(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), false);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    /// <summary>
    /// Uses true, like methods 01, 02, 03, 07, 09, 13, 15, 17, 21, 22, 27 and Initialize.
    /// </summary>
    public void RenderStoryMessage06(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), true);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    public void RenderStoryMessage07(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), true);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    /// <summary>
    /// Passes false to SetText. The text and icon handling match every other method.
    /// </summary>
    public void RenderStoryMessage08(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), false);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    public void RenderStoryMessage09(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), true);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    /// <summary>
    /// Passes false. Callers that need the true variant must call one of the other methods instead.
    /// </summary>
    public void RenderStoryMessage10(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), false);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    public void RenderStoryMessage11(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), false);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    public void RenderStoryMessage12(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), false);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    /// <summary>
    /// The numbering jumps from 12 to 14 here. RenderStoryMessage13 is declared further down with
    /// the flag set to true.
    /// </summary>
    public void RenderStoryMessage14(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), false);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    public void RenderStoryMessage15(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), true);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    /// <summary>
    /// Passes false to SetText.
    /// </summary>
    public void RenderStoryMessage16(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), false);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    /// <summary>
    /// Passes true to SetText.
    /// </summary>
    public void RenderStoryMessage17(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), true);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    public void RenderStoryMessage18(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), false);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    /// <summary>
    /// Passes false to SetText. Like every method here, it reads the sheet's FirstText and
    /// ThirdText and nothing else from it.
    /// </summary>
    public void RenderStoryMessage19(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), false);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    public void RenderStoryMessage20(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), false);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    /// <summary>
    /// Passes true to SetText.
    /// </summary>
    public void RenderStoryMessage21(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), true);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    /// <summary>
    /// Declared out of numeric order. Its behaviour matches the other true-flag methods.
    /// </summary>
    public void RenderStoryMessage13(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), true);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    public void RenderStoryMessage22(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), true);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    /// <summary>
    /// Methods 23 through 26 all pass false and are otherwise identical.
    /// </summary>
    public void RenderStoryMessage23(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), false);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    public void RenderStoryMessage24(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), false);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    public void RenderStoryMessage25(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), false);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    /// <summary>
    /// The last of the consecutive false-flag methods before OnDestroy.
    /// </summary>
    public void RenderStoryMessage26(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), false);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    /// <summary>
    /// Unity calls this when the component or its GameObject is destroyed. It releases the Image's
    /// reference to the story item's sprite. The body text is left as it is.
    /// </summary>
    private void OnDestroy() {

        // Dereferences icon, so an unassigned icon field throws here during teardown, just as it
        // would in a render call that finds a story item.
        icon.sprite = null;
    }
    /// <summary>
    /// Passes true to SetText. It is declared after OnDestroy, but declaration order has no effect
    /// on behaviour.
    /// </summary>
    public void RenderStoryMessage27(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        // With true here, this method matches RenderStoryMessage01 line for line apart from its
        // name.
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), true);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    /// <summary>
    /// Passes false to SetText.
    /// </summary>
    public void RenderStoryMessage28(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        // The flag is the only difference from RenderStoryMessage27 just above.
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), false);
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            icon.SetNativeSize();
        }
    }
    /// <summary>
    /// Performs exactly the steps of RenderStoryMessage01, with true passed to SetText. Calling it
    /// after a render method overwrites that method's text and, if a story item is found, its icon.
    /// </summary>
    public void Initialize(RewardSheetLoader sheet, StoryChatMessage message) {

        body.text = StoryVariables.ResolvePercentTokens(sheet.FirstText);
        // The true flag here matches the first three render methods.
        body.SetText(StoryVariables.ResolvePercentTokens(sheet.FirstText), true);
        // Uses the same ThirdText key as the render methods, so for a given sheet the icon it
        // shows is the same.
        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(sheet.ThirdText);

        if (null != storyItem) {
            icon.sprite = storyItem.sprite;
            // The rect is recomputed on every successful lookup, so a new sprite of a different
            // size resizes the icon each time.
            icon.SetNativeSize();
        }
    }
}
