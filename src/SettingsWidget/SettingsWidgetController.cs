/*
 * Connects the settings window to the sound service and PlayerPrefs. Moving a slider sets the
 * service volume and stores it under the BgmVolume or SfxVolume key, and opening the window
 * reloads the sliders from those keys, defaulting to 1. The open state is the window service's
 * shared reactive flag for the settings window, so opening and closing from anywhere go through
 * one property. The buttons open the account login and issue reporter windows, and the version
 * texts are set once here.
 */
using System;
using UniRx;
using UnityEngine;

namespace SettingsWidget
{
    public class SettingsWidgetController : ISettingsWidgetController
    {
        private readonly ISettingsWidgetViewPresenter _viewPresenter;
        private readonly ISoundService _soundService;
        private readonly IWindowService _windowService;

        public SettingsWidgetController(ISettingsWidgetViewPresenter viewPresenter)
        {
            _viewPresenter = viewPresenter;
            _soundService = Singleton<ServiceLocator>.Instance.GetService<ISoundService>();
            _windowService = Singleton<ServiceLocator>.Instance.GetService<IWindowService>();

            // The sliders start at the saved volumes, defaulting to 1 when no key exists.
            _viewPresenter.SetBgmSliderValue(PlayerPrefs.GetFloat("BgmVolume", 1));
            _viewPresenter.SetSfxSliderValue(PlayerPrefs.GetFloat("SfxVolume", 1));

            _viewPresenter.OnCloseButtonClicked().Subscribe(_ =>
            {
                IsOpen.Value = false;
            }).AddTo(_viewPresenter);

            _viewPresenter.OnBgmSliderMoved.Subscribe(ChangeBgmVolume).AddTo(_viewPresenter);

            _viewPresenter.OnSfxSliderMoved.Subscribe(ChangeSfxVolume).AddTo(_viewPresenter);

            _viewPresenter.OnSettingsButtonClicked().Subscribe(_ =>
            {
                _windowService.OpenSpecificWindow(WindowType.AccountLogin);
            }).AddTo(_viewPresenter);

            _viewPresenter.OnFeedbackButtonClicked().Subscribe(_ =>
            {
                _windowService.OpenSpecificWindow(WindowType.IssueReporter);
            }).AddTo(_viewPresenter);

            // IsOpen must be assigned before it is subscribed to. The subscription fires at once
            // with the current value, so the view opens or closes to match it at construction.
            IsOpen = _windowService.GetWindowStatus(WindowType.Settings);
            IsOpen.Subscribe(open =>
            {
                _viewPresenter.Open(open);
                if (open)
                {
                    // Only opening reloads the sliders, which pushes the stored values back onto
                    // them.
                    SetVolumeData();
                }
            }).AddTo(_viewPresenter);

            _viewPresenter.SetVersion(AppVersionHelper.GetAppVersion());
            _viewPresenter.SetVersionCode(AppVersionHelper.GetVersionCode());
        }

        public void ChangeBgmVolume(float volume)
        {
            _soundService.BgmVolume.Value = volume;
            // The live volume changes first, then the value is stored under the same key the
            // loaders read.
            PlayerPrefs.SetFloat("BgmVolume", volume);
        }

        public void ChangeSfxVolume(float volume)
        {
            _soundService.SfxVolume.Value = volume;
            PlayerPrefs.SetFloat("SfxVolume", volume);
        }

        private ReactiveProperty<bool> IsOpen { get; set; }

        private void SetVolumeData()
        {
            var BgmVolume = PlayerPrefs.GetFloat("BgmVolume", 1);
            _viewPresenter.SetBgmSliderValue(BgmVolume);

            var sfxVolume = PlayerPrefs.GetFloat("SfxVolume", 1);
            _viewPresenter.SetSfxSliderValue(sfxVolume);
        }
    }
}
