using UnityEngine;

/// <summary>
/// tk2dUISpriteAnimator - tk2d sprite animator that uses unscaledDeltaTime
/// </summary>
[AddComponentMenu("2D Toolkit/UI/Core/tk2dUISpriteAnimator")]
public class tk2dUISpriteAnimator : tk2dSpriteAnimator {
	/// <summary>
	/// Advances by tk2dUITime so UI animation keeps running when Time.timeScale is zero.
	/// </summary>
	public override void LateUpdate() {
		UpdateAnimation(tk2dUITime.deltaTime);
	}
}
