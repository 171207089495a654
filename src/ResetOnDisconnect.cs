/*
 * Records when the app is suspended and, on resume, reloads the startup scene if the app was away
 * longer than the build settings allow. The suspend time is kept in PlayerPrefs as a local-time
 * string and saved at once. Init must run before the first resume so that the threshold is loaded.
 */
using System;
using UnityEngine;

public class ResetOnDisconnect : IService, IInitializable, IAppPause
{
    const string ON_APP_PAUSE_KEY = "OnApplicationPauseTime";

    BuildSettings _buildSettings;

    public void Init()
    {
        _buildSettings = ServiceLocator.Instance.GetService<ISettingsService>().Load<BuildSettings>();
    }

    public void OnAppPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            PlayerPrefs.SetString(ON_APP_PAUSE_KEY, DateTime.Now.ToString());
            PlayerPrefs.Save();
        }
        else
        {
            if (PlayerPrefs.HasKey(ON_APP_PAUSE_KEY))
            {
                DateTime lastTimeSuspended = DateTime.Parse(PlayerPrefs.GetString(ON_APP_PAUSE_KEY));
                double secondsSpentAsleep = (DateTime.Now - lastTimeSuspended).TotalSeconds;
                // With a threshold of 60, a 90-second suspension reloads startup, while a
                // 30-second one leaves the running scene untouched.
                if (secondsSpentAsleep > _buildSettings.ReconnectIfMoreThanSecondsBetweenAppSuspends)
                {
                    SceneHelper.LoadStartup();
                }
            }
        }
    }
}
