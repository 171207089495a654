/*
 * Registers services with the service locator on Awake and ticks them every frame with scaled and
 * unscaled delta time. An admin login coroutine waits for GameSparks, authenticates, and on
 * success enables the load, delete and download buttons. Downloading resolves an upload ID to a
 * URL, then writes either raw bytes or text under the persistent data path. Loading a save chains
 * a server time request, a player data load and a competitions request before switching to the
 * "_Gym" scene.
 */
namespace Internal
{
	using Cloud;
	using DialogBox;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	using MVC;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using UnityEngine.UI;
	using UniRx;

	public partial class Internal : MonoBehaviour
	{
		[SerializeField] private string AdminPassword;
		[SerializeField] private InputField UserIDInputField;
		[SerializeField] private Button DeleteUserButton;
		[SerializeField] private InputField SaveUploadIDInputField;
		[SerializeField] private Button LoadSaveGameButton;
		[SerializeField] private InputField DownloadFileUploadIDInputField;
		[SerializeField] private Button DownloadFileButton;
		[SerializeField] private Toggle IsZipToggle;

		/// <summary>
		/// Set in Awake, so LoadGameButtonClicked depends on Awake having run first.
		/// </summary>
		CloudLoadSaveService _cloudSaveService;

		void Awake()
		{
			var __ = Singleton<ServiceLocator>.Instance;
			__.RegisterService(new UnityService(), MonoBehaviour: false);
			__.RegisterService(new SettingsService(), MonoBehaviour: false);
			__.RegisterService(new AnalyticsServiceMock(), MonoBehaviour: false);
			__.RegisterService(_cloudSaveService = new CloudLoadSaveService(), MonoBehaviour: false);
		}

		void Update()
		{
			Singleton<ServiceLocator>.Instance.TickServices(Time.deltaTime, Time.unscaledDeltaTime);
		}

		void DownloadFile(string uploadId)
		{
			// Read before sending, so changing the toggle while the request is pending does not
			// change the saved format.
			var isZip = IsZipToggle.isOn;

			new GetUploadedRequest()
				.SetUploadId(uploadId)
				.Send(response =>
				{
					if (isZip)
					{
						ObservableWWW.GetAndGetBytes(response.Url)
							.Take(1)
							.Subscribe(data =>
							{
								// Always the same file name, so each zip download overwrites the
								// previous one.
								var path = Application.persistentDataPath + "/report.zip";
								System.IO.File.WriteAllBytes(path, data);
								Singleton<ServiceLocator>.Instance.GetService<IDialogBoxController>().ShowMessageBox("SUCCESS", "Downloaded to " + path);
							});
						// Stops the text download from also running for zip files.
						return;
					}

					ObservableWWW.Get(response.Url)
						.Take(1)
						.Subscribe(data =>
						{
							var path = Application.persistentDataPath + "/save.json";
							System.IO.File.WriteAllText(path, data);
							Singleton<ServiceLocator>.Instance.GetService<IDialogBoxController>().ShowMessageBox("SUCCESS", "Downloaded to " + path);
						});
				});
		}

		void DeleteUserName(string userId)
		{
			var req = new InternalDeleteUserRequest();
			// On success the message box shows "Success" with an empty body; otherwise it shows
			// "Fail" with the request's error.
			req.Execute(userId)
				.Take(1)
				.Subscribe(_ => Singleton<ServiceLocator>.Instance.GetService<IDialogBoxController>().ShowMessageBox(req.Success ? "Success" : "Fail", req.Success ? string.Empty : req.Error));
		}

		IEnumerator<float> WaitForGSAvailableAndLogin()
		{
			while (!AccountManager.GameSparksAvailable)
			{
				// Yields once per step until GameSparks reports it is available, so the login is
				// never sent early.
				yield return 0;
			}

			var userPassAuthRequest = new UserPasswordAuthRequest(DebugEmailAddress, AdminPassword);
			userPassAuthRequest
				.Execute()
				.Take(1)
				.Subscribe(_ =>
				{
					if (!userPassAuthRequest.Success)
					{
						Debug.LogError("Could not login with admin!");
						return;
					}

					Debug.Log("Successfully logged");
					LoadSaveGameButton.interactable = true;
					DeleteUserButton.interactable = true;
					DownloadFileButton.interactable = true;
				});
		}
		void LoadGameButtonClicked()
		{
			// Trim strips spaces that a pasted upload ID may carry.
			var uploadId = SaveUploadIDInputField.text.Trim();

			var serverTime = _cloudSaveService.GetRequest<GetServerTimeRequest>();
			var playerCloudData = _cloudSaveService.GetPlayerData();
			var getCompetitions = _cloudSaveService.GetRequest<GetCompetitionsRequest>();
			// Each step starts only after the previous one emits its first value, so if any step
			// never emits, the scene is not loaded.
			serverTime.Execute()
				.Take(1)
				.Subscribe(_ => playerCloudData.LoadNew(uploadId)
				.Take(1)
				.Subscribe(__ => getCompetitions.Execute()
				.Take(1)
				.Subscribe(___ =>
				{
					UnityEngine.SceneManagement.SceneManager.LoadScene("_Gym");
				})));
		}
	}
}
