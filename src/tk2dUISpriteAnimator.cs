/*
 * A sprite animator for UI that keeps animating while game time is paused, since it steps by
 * tk2dUITime.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/UI/Core/tk2dUISpriteAnimator")]
public class tk2dUISpriteAnimator : tk2dSpriteAnimator
{
	// Use unscaled delta time
	public override void LateUpdate()
	{
		UpdateAnimation(tk2dUITime.deltaTime);		
	}
}
