/*
 * Rotates this object's RectTransform about the Z axis with DOTween, first after a start delay and
 * then, if enabled, again after each completion. Update runs two countdowns: the start delay, and
 * a repeat delay that the tween's completion callback arms. Each play restores the rotation saved
 * in Awake before tweening. Disabling or destroying the object kills its tweens.
 */
using DG.Tweening;
using UnityEngine;

public class AnimationRotation : MonoBehaviour
{
    public Ease animationEase = Ease.OutQuad;
    public float animationTime = 1.0f;

    public float destinationAngleDegrees;
    public bool looped = false;
    public LoopType cycleType;
    public bool repeatOnComplete;
    public float repeatOnCompleteDelay = 1;
    float delayTimer = -1;
    public bool killTweenOnPlay = true;
    public float delayAtStart = 0;
    public bool rotateBeyond360 = false;
    RectTransform thisTransform;
    float delayTime;
    bool delayFlag;
    Quaternion savedRotation;
    public AnimationRotation()
    {
    }

    private void Awake()
    {
        delayTime = delayAtStart;
        thisTransform = gameObject.GetComponent<RectTransform>();
        savedRotation = thisTransform.localRotation;
    }

    private void OnEnable()
    {
        delayTime = delayAtStart;
        ResetDelay();
        // Calling Update here lets a start delay of zero or less play the rotation in the same
        // frame the component is enabled.
        Update();
    }

    void Update()
    {
        if (delayFlag)
        {
            delayTimer -= Time.deltaTime;
            if (delayTimer < 0)
            {
                ResetDelay();
                PlayRotation();
            }
        }
        else
        {
            delayTime -= Time.deltaTime;
            if (delayTime <= 0)
            {
                // Pushing the start delay far out stops this branch from replaying, so later plays
                // come only from the repeat countdown.
                delayTime = 10000000;
                ResetDelay();
                PlayRotation();
            }
        }
    }

    private void ResetDelay()
    {
        delayFlag = false;
        delayTimer = -1;
    }

    private void OnRotationComplete()
    {
        if (!repeatOnComplete)
        {
            delayTimer = -1;
            return;
        }
        delayFlag = true;
        delayTimer = repeatOnCompleteDelay;
    }

    private void PlayRotation()
    {
        delayFlag = false;
        if (killTweenOnPlay) base.gameObject.transform.DOKill(false);
        // Restoring the saved rotation makes every play start from the same angle instead of where
        // the last tween stopped.
        thisTransform.localRotation = savedRotation;
        RotateMode rotMode = RotateMode.Fast;
        if (rotateBeyond360) rotMode = RotateMode.FastBeyond360;
        if (!looped)
        {
            // With looping off, non-Restart loop types run two cycles. For example, Yoyo rotates
            // to the target and back once before OnComplete fires.
            if (cycleType != LoopType.Restart)
            {
                thisTransform.DORotate(new Vector3(0, 0, destinationAngleDegrees), animationTime, rotMode).SetEase(animationEase).OnComplete(OnRotationComplete).SetLoops(2, cycleType);
            }
            else thisTransform.DORotate(new Vector3(0, 0, destinationAngleDegrees), animationTime, rotMode).SetEase(animationEase).OnComplete(OnRotationComplete);
        }
        else thisTransform.DORotate(new Vector3(0, 0, destinationAngleDegrees), animationTime, rotMode).SetEase(animationEase).OnComplete(OnRotationComplete).SetLoops(100000, cycleType);
    }

    void OnDestroy()
    {
        base.gameObject.transform.DOKill(false);
    }

    private void OnDisable()
    {
        base.gameObject.transform.DOKill(false);
    }
}
