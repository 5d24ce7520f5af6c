/*
 * Shows a message in a TextMeshPro text field and hides itself on a timer. Awake caches the
 * CanvasGroup, and Start launches the coroutine that fades and then deactivates the object. The
 * many Show methods differ only in the flag they pass to SetText. OnDestroy stops any fade still
 * running.
 */
using System.Text.RegularExpressions;using System.Reflection;using System.Collections.Generic;using System;using TMPro;using DG.Tweening;using UnityEngine;using System.Collections;
public class AvatarScreenNotificationManager: MonoBehaviour {

    public TextMeshProUGUI notificationText;

    /// <summary>
    /// Fetched in Awake from this GameObject. HideAfterDelay fades it, and OnDestroy kills its
    /// tweens.
    /// </summary>
    private CanvasGroup canvasGroup;

	/// <summary>
	/// Passes false as TextMeshPro's syncTextInputBox argument. The ShowSync variants instead pass
	/// true, either explicitly or through the default.
	/// </summary>
	public void ShowPlainMessageC(string message) {
        notificationText.SetText(message, false);
    }

	public void ShowSyncMessageB(string message) {
        notificationText.SetText(message);
    }

	public void ShowSyncMessageG(string message) {
        notificationText.SetText(message);
    }

	public void ShowPlainMessageD(string message) {
        notificationText.SetText(message, false);
    }

	public void ShowPlainMessageF(string message) {
        notificationText.SetText(message, false);
    }

	public void ShowSyncMessageH(string message) {
        notificationText.SetText(message);
    }

	public void ShowSyncMessageE(string message) {
        notificationText.SetText(message);
    }

	public void ShowSyncMessageC(string message) {
        notificationText.SetText(message);
    }

	public void ShowPlainMessageB(string message) {
        notificationText.SetText(message, false);
    }

	/// <summary>
	/// Kills a fade tween still running on the CanvasGroup, so it does not keep animating a
	/// destroyed object.
	/// </summary>
	void OnDestroy() {
        DOTween.Kill(canvasGroup);
    }

	public void Initialize(string message) {
		notificationText.SetText(message, true);
	}

	public void ShowSyncMessageI(string message) {
        notificationText.SetText(message, true);
    }

	public void ShowSyncMessage(string message) {
        notificationText.SetText(message, true);
    }

	void Start() {
        // The countdown starts once, on the first frame. Later Show calls change the text but do
        // not reset the timer.
        StartCoroutine(HideAfterDelay());
    }

	void Awake() {
        canvasGroup = this.gameObject.GetComponent<CanvasGroup>();
    }

	public void ShowPlainMessage(string message) {
        notificationText.SetText(message, false);
    }

	public void ShowSyncMessageD(string message) {
        notificationText.SetText(message, true);
    }

	public void ShowPlainMessageE(string message) {
        notificationText.SetText(message, false);
    }

	public void ShowSyncMessageF(string message) {
        notificationText.SetText(message, true);
    }

	private IEnumerator HideAfterDelay() {
        // From Start, the message is fully visible for 5 s, fades to alpha 0 over 1 s, and is
        // deactivated at about 6 s. The second wait matches the fade length.
        yield return new WaitForSeconds(5f);
        canvasGroup.DOFade(0f, 1f);
        yield return new WaitForSeconds(1f);
        this.gameObject.SetActive(false);
    }
}
