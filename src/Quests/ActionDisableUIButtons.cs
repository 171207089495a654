/*
 * Switches UI input through the URI interpreter. True disables all buttons and scroll rects. False
 * calls RestoreAllButtons rather than a plain enable, and turns scroll rects back on.
 */
using Tutorial;
using UnityEngine;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Action/DisableUIButtons")]
	public class ActionDisableUIButtons : QuestAction
	{
		[Tooltip("Disables all ui buttons if true, reenables them if false")]
		[SerializeField] private bool shouldDisable;

		public override void Execute(Quest quest)
		{
			var uriInterpreter = Singleton<ServiceLocator>.Instance.GetService<IUriInterpreter>();
			if (shouldDisable)
			{
				uriInterpreter.DisableAllButtons();
				uriInterpreter.EnableAllScrollRects(false);
			}
			else
			{
				uriInterpreter.RestoreAllButtons();
				uriInterpreter.EnableAllScrollRects(true);
			}
		}
	}
}
