using DG.Tweening;
using UnityEngine;

/// <summary>
/// Button that draws attention to itself with a short wiggle, repeated after a pause until the
/// animation is killed.
/// </summary>
public class ShakyButton : MonoBehaviour
{
	private const float ShakeAngle = 10f;
	private const float ShakeStepDuration = 0.1f;
	private const float PauseBetweenShakes = 1.5f;

	protected Tween _animTween;

	protected void PlayAnim()
	{
		KillAnim();
		_animTween = DOTween.Sequence()
			.Append(transform.DORotate(new Vector3(0f, 0f, ShakeAngle), ShakeStepDuration))
			.Append(transform.DORotate(new Vector3(0f, 0f, -ShakeAngle), ShakeStepDuration * 2f))
			.Append(transform.DORotate(Vector3.zero, ShakeStepDuration))
			.AppendInterval(PauseBetweenShakes)
			.SetLoops(-1);
	}

	protected void KillAnim()
	{
		_animTween.Kill();
		_animTween = null;
		transform.localRotation = Quaternion.identity;
	}
}
