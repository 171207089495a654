/*
 * Fires the ascend button's Shake animation trigger every time the level XP service reports XP
 * lost through ascension.
 */
using UniRx;
using UnityEngine;

public class AscendButtonShake : MonoBehaviour {
    [SerializeField] private Animator AscendButtonAnimator;

    private void Start() {
        Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>().OnLostXPBecauseOfAscension().Subscribe(Shake).AddTo(this);
    }

    private void Shake(Unit unit) {
        AscendButtonAnimator.SetTrigger("Shake");
    }
}
