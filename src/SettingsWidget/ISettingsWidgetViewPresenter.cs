/*
 * Window contract for settings: an open flag, click streams for the settings and feedback buttons,
 * and slider streams for music and effects volume. It also has setters that position those
 * sliders, and version labels given as text and as a number.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace SettingsWidget
{
    public interface ISettingsWidgetViewPresenter : MVC.IBaseWindowViewPresenter
    {
        void Open(bool shouldOpen);

        IObservable<Unit> OnSettingsButtonClicked();
        IObservable<Unit> OnFeedbackButtonClicked();
        IObservable<float> OnBgmSliderMoved { get; }
        IObservable<float> OnSfxSliderMoved { get; }
		void SetBgmSliderValue(float value);
        void SetSfxSliderValue(float value);
		void SetVersion(string version);
        void SetVersionCode(int versionCode);
    }
}
