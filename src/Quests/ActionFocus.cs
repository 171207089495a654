/*
 * Asks the focus service to spotlight the target named by a URI, with explanatory text, an
 * optional storyteller and optional limits on input. Both strings can first pass through
 * TextAdjustment assets, and an assigned next-button check supplies its TargetGUID to the focus
 * call.
 */
using Tutorial;
using UnityEngine;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/Action/Focus")]
	public class ActionFocus : QuestAction
	{
		[SerializeField] private string Uri;
		[SerializeField, Multiline(2)] private string Text;
		[SerializeField] private bool OnlyPickableEnabled;

		[Space(10)]
		[Tooltip("For story telling add a next button check and choose a story teller")]
		[SerializeField] private CheckNextButtonClicked NextButtonClickedCheck;
		[SerializeField] private StorytellerType ChosenStoryteller;

		[Space(10)]
		[SerializeField] private TextAdjustment UriAdjustment;
		[SerializeField] private TextAdjustment TextAdjustment;

		[Space(10), SerializeField] private bool EnableTargetUiButtonIfItExists = true;
		[SerializeField] private bool OpenTargetWindow = true;


		public override void Execute(Quest quest)
		{
			// An unassigned adjustment leaves the text exactly as authored.
			string text = TextAdjustment == null ? Text : TextAdjustment.AdjustText(Text);
			string uri = UriAdjustment == null ? Uri : UriAdjustment.AdjustText(Uri);
			// Without a next-button check, an empty GUID is passed.
			var nextButtonClickGui = NextButtonClickedCheck != null ? NextButtonClickedCheck.TargetGUID : string.Empty;

			Singleton<ServiceLocator>
				.Instance
				.GetService<IFocusService>()
				.FocusObject(
					uri, 
					text, 
					nextButtonClickGui, 
					EnableTargetUiButtonIfItExists, 
					OpenTargetWindow, 
					ChosenStoryteller, 
					OnlyPickableEnabled);
		}


	}
}
