/*
 * Invoking the extension plays the assigned shining alpha animation; if no animation is assigned,
 * the call does nothing.
 */
using UnityEngine;

public class AssetAvatarExtensionAztecRing : AssetAvatarExtension
{
	void Start() {}


	public AnimationCanvasGroupAlpha shiningAnimationAlpha;

	public override void InvokeExtension()
	{
		if (null != shiningAnimationAlpha)
		{
			shiningAnimationAlpha.PlayAnimation(false);
		}
	}
}
