/*
 * Each frame, also in the editor, copies an alpha onto this object's CanvasGroup: from the single
 * source when one is set, otherwise the average of the list. The target group is looked up once in
 * Awake.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class AnimationCanvasGroupAlphaClone : MonoBehaviour {
	public CanvasGroup source;

	public List<CanvasGroup> sourceListAverage;

	private CanvasGroup targetGroup;

	private void Awake() {
		targetGroup = base.gameObject.GetComponent<CanvasGroup>();
	}

	private void Update() {
		// The single source takes priority, so the list is ignored while source is set.
		if (null != source && null != targetGroup) {
			targetGroup.alpha = source.alpha;
		}
		else if (sourceListAverage != null && 0 < sourceListAverage.Count && null != targetGroup) {
			float alphaSum = 0f;
			for (int i = 0; i < sourceListAverage.Count; i++) {
				if (null != sourceListAverage[i]) {
					alphaSum += sourceListAverage[i].alpha;
				}
			}
			// Null entries add nothing but still count in the divisor, so alphas 1, 1 and a null
			// entry give 2/3.
			targetGroup.alpha = alphaSum / (float)sourceListAverage.Count;
		}
	}
}
