/*
 * Shows a dialog box with the asset's Title and multi-line Content. The quest passed in is not
 * used.
 */
using UnityEngine;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Action/SimpleMessage")]
	internal class ActionDisplayMessage : QuestAction
	{
		[SerializeField] private string Title;
		[SerializeField, TextArea(1, 10)] private string Content;

		public override void Execute(Quest quest)
		{
			var dialogBoxController = Singleton<ServiceLocator>.Instance.GetService<DialogBox.IDialogBoxController>();
			dialogBoxController.ShowMessageBox(Title, Content);
		}
	}
}
