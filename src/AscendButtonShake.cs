using UniRx;
using UnityEngine;

/// <summary>
/// Plays the ascend button's shake animation via its "Shake" trigger.
/// </summary>
public class AscendButtonShake : MonoBehaviour {
    [SerializeField] private Animator AscendButtonAnimator;

    private void Shake(Unit unit) {
        AscendButtonAnimator.SetTrigger("Shake");
    }
}
