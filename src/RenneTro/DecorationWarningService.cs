/*
 * A clickable input module passes clicks on a decoration warning to DecorationWarningService. The
 * service then hides every warning marker and shows a message box about cleanliness.
 * AreaCleanlinessChanged switches all decorations' WarningObject on or off only when cleanliness
 * crosses 0.5, using _warningShown to detect the crossing.
 */
using UniRx;
using UnityEngine;

namespace RenneTro
{

	public class DecorationWarningInputModule : MonoBehaviour, IClickable, IInputModule
	{
		IDecorationWarningService _warningService;

		void Start()
		{
			_warningService = ServiceLocator.Instance.GetService<IDecorationWarningService>();
		}

		public InputModulePriority Priority { get { return InputModulePriority.CollectCoins; } }

		public GameObject GetGameObject()
		{
			return gameObject;
		}

		public bool OnClick(Ray ray)
		{
			_warningService.WarningClicked();

			// Returning true reports the click as handled.
			return true;
		}
	}

	public partial class DecorationWarningService : IDecorationWarningService, IInitializable, IDestroyable
	{

		IGymService _gym;

		readonly CompositeDisposable _disposables;
		bool _warningShown;

		public DecorationWarningService()
		{
			_disposables = new CompositeDisposable();
		}

		public void Destroy()
		{
			_disposables.Dispose();
		}

		public void WarningClicked()
		{
			ShowHideWarning(false);

			var uiService = ServiceLocator.Instance.GetService<DialogBox.IDialogBoxController>();
			uiService.ShowMessageBox("WARNING", "Decorations won’t generate Crowns if the Cleanliness of the Gym is below 50%");
		}

		void ShowHideWarning(bool show)
		{
			_gym.AllDecorations.ForEach((d) => {
				d.WarningObject.SetActive(show);
			});
		}

		void AreaCleanlinessChanged(float cleanliness)
		{
			// Example: 0.6 while shown hides the warnings; exactly 0.5 counts as too dirty and
			// shows them, matching the "below 50%" message and DecorationView's "> 0.5f" test.
			if (cleanliness > 0.5f && _warningShown)
			{
				ShowHideWarning(false);
				_warningShown = false;
			}
			else if (cleanliness <= 0.5f && !_warningShown)
			{
				_warningShown = true;
				ShowHideWarning(true);
			}
		}
	}
}
