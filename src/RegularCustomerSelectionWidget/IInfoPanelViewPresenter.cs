/*
 * View contract for the regular's stat panel. Strength, speed and beauty each take a label, and
 * each takes an xp value with a bar fill. The panel also has strain and injury displays, an injury
 * speed-up button, and a retire button. Task rows are fetched by index.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace RegularCustomerSelectionWidget
{
    public interface IInfoPanelViewPresenter : MVC.IBaseViewPresenter
    {
        void SetStrength(string text);
        void SetStrengthProgress(int xp, float barFill);
        void SetSpeed(string text);
        void SetSpeedProgress(int xp, float barFill);
        void SetBeauty(string text);
        void SetBeautyProgress(int xp, float barFill);
        void ShowHideStrainPanel(bool show);
        void SetStrainBar(float strain);
        void SetStrain(string strain);
        void HideInjury();
        void SetInjury(string text);
        void SetInjuryTime(string timeLeft);
        void SetSpeedUpButtonVisible(bool visible);
        IObservable<Unit> OnInjurySpeedUpButtonPressed();
        IObservable<Unit> OnRetireButtonClicked();

        /// <summary>
        /// Returns the concrete PlayerTaskViewPresenter type rather than an interface.
        /// </summary>
        PlayerTaskViewPresenter GetPlayerTaskViewPresenterAt(int index);
    }
}
