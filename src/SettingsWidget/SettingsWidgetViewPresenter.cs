/*
 * View for the settings window. It toggles the base object and exposes the login-settings and
 * feedback button clicks and both volume sliders' value changes as observables. It also writes the
 * slider values and version texts that the controller supplies.
 */
using MVC;
using UniRx;
using UnityEngine.UI;
using UnityEngine;

namespace SettingsWidget
{
    public class SettingsWidgetViewPresenter : BaseWindowViewPresenter, ISettingsWidgetViewPresenter
    {
        [SerializeField]
        private GameObject Base;

        [SerializeField]
        private Slider BgmSlider;

        [SerializeField]
        private Slider SfxSlider;

        [SerializeField]
        private Button LoginSettingsButton;

        [SerializeField]
        private Button FeedbackButton;

        [SerializeField]
        private Text VersionText;

        [SerializeField]
        private Text VersionCodeText;

        public void Open(bool shouldOpen)
        {
            Base.SetActive(shouldOpen);
        }

        public IObservable<Unit> OnSettingsButtonClicked()
        {
            return LoginSettingsButton.OnClickAsObservable();
        }

        public IObservable<Unit> OnFeedbackButtonClicked()
        {
            return FeedbackButton.OnClickAsObservable();
        }

        /// <summary>
        /// Each read of these properties builds a new observable over the slider, so every
        /// subscriber gets its own stream.
        /// </summary>
        public IObservable<float> OnBgmSliderMoved => BgmSlider.OnValueChangedAsObservable();
        public IObservable<float> OnSfxSliderMoved => SfxSlider.OnValueChangedAsObservable();

        public void SetBgmSliderValue(float value)
        {
            // In Unity, setting a slider's value from code still raises its change event, so this
            // also reaches OnBgmSliderMoved subscribers.
            BgmSlider.value = value;
        }

        public void SetSfxSliderValue(float value)
        {
            SfxSlider.value = value;
        }

        public void SetVersion(string version)
        {
            VersionText.text = version;
        }
        public void SetVersionCode(int versionCode)
        {
            // The code is shown in parentheses, so 42 becomes (42).
            VersionCodeText.text = "(" + versionCode.ToString() + ")";
        }
    }
}
