/*
 * View contract for the experience widget: the experience text and bar fill, the level text, the
 * portrait, and a stream of portrait button clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

namespace XPLevelWidget
{
    public interface IXPLevelWidgetViewPresenter : MVC.IBaseViewPresenter
    {
        void SetExperience(string text);
        void SetExperienceBarFill(float amount);
        void SetLevel(string text);
        void SetPortrait(Sprite sprite);

        IObservable<Unit> OnPortaitButtonClicked();
    }
}
