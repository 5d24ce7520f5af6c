using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class AnimationClipperboard : MonoBehaviour
{
    public int translationAmount = 300; //Amount of pixels to travel in the X axis
    public float animationTime = 1f; //Total animation time
    public Sprite openState;
    public Sprite closedState;
    public string sfxId;
    private Image img;
    private Vector2 initAnchoredPosition;
    private RectTransform rt;
    // Start is called before the first frame update
    void Start()
    {

    }
    /// <summary>
    /// With animationTime 1: slide out over 0.1 s, swap sprite at 0.5 s, slide back from 0.8 s to
    /// 0.9 s.
    /// </summary>
    private IEnumerator SlideCoroutine()
    {
        //Move to the right
        rt.DOAnchorPos(rt.anchoredPosition + new Vector2(translationAmount, 0), animationTime * 0.1f).SetEase(Ease.OutQuad);
        yield return new WaitForSeconds(animationTime * 0.5f); //Wait before closing the door
        if (this.sfxId != null && this.sfxId.Length > 0)
        {
            AudioManager.Instance.PlaySfx(this.sfxId, false);
        }
        img.sprite = closedState; //Close the door
        yield return new WaitForSeconds(animationTime * 0.3f); //Wait for a breif instance before coming back
        // Relative to the current position; the outward tween finished before the 0.5 s wait
        // ended, so this returns to the start.
        rt.DOAnchorPos(rt.anchoredPosition - new Vector2(translationAmount, 0), animationTime * 0.1f).SetEase(Ease.OutQuad);

    }
    #region Overrided Methods
    private void OnDestroy()
    {
        if (null != rt)
        {
            rt.DOKill();
        }
    }
    private void OnEnable()
    {
        img.sprite = openState; //Open the door
        // Reset on every enable so each run starts from the position cached in Awake; the int cast
        // drops fractions.
        LayoutHelper.SetAnchoredPosition(rt, (int)initAnchoredPosition.x, (int)initAnchoredPosition.y); //Reset the position
        StartCoroutine(SlideCoroutine());
    }
    // Initialize object, also can be thought of as the constructor, no parameters to accept
    private void Awake()
    {
        img = this.gameObject.GetComponent<Image>();
        rt = this.gameObject.GetComponent<RectTransform>();
        initAnchoredPosition = rt.anchoredPosition;
    }
    #endregion
}
