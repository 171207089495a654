/*
 * Runs the wrapped quest action after Delay seconds. SetUpdate(true) makes the wait use unscaled
 * time, so it still passes while time scale is zero.
 */
using DG.Tweening;
using UnityEngine;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Action/DelayAction")]
	internal class ActionDelayAction : QuestAction
	{
		[SerializeField] private QuestAction QuestToDelay;
		[SerializeField] private float Delay = 1.0f;

		public override void Execute(Quest quest)
		{
			var seq = DOTween.Sequence();
			seq.AppendInterval(Delay).SetUpdate(true).AppendCallback(() => { QuestToDelay.Execute(quest); });
			seq.Play();
		}
	}
}
