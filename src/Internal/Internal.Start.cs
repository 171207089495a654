namespace Internal
{
	using GameSparks.Core;
	using MEC;
	using UnityEngine;

	/// <summary>
	/// The admin tool: its buttons stay disabled until the admin account has logged in.
	/// </summary>
	public partial class Internal
	{
		[SerializeField] private string DebugEmailAddress;

		void Start()
		{
			LoadSaveGameButton.interactable = false;
			DeleteUserButton.interactable = false;
			DownloadFileButton.interactable = false;

			LoadSaveGameButton.onClick.AddListener(LoadGameButtonClicked);
			DeleteUserButton.onClick.AddListener(() => DeleteUserName(UserIDInputField.text.Trim()));
			DownloadFileButton.onClick.AddListener(() => DownloadFile(DownloadFileUploadIDInputField.text.Trim()));

			Timing.RunCoroutine(WaitForGSAvailableAndLogin());
		}
	}

	public static class AccountManager
	{
		public static bool GameSparksAvailable
		{
			get { return GS.Available; }
		}
	}
}
