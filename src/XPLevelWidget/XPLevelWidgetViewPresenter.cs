/*
 * Passes the controller's values straight to the serialized HUD elements and exposes portrait
 * button clicks as an observable that the controller subscribes to; it keeps no state beyond those
 * references.
 */
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace XPLevelWidget
{
    /// <summary>
    /// The HUD's level badge: level number, XP text and bar, and the portrait button.
    /// </summary>
    public class XPLevelWidgetViewPresenter : BaseViewPresenter, IXPLevelWidgetViewPresenter
    {
        [SerializeField] private Text LevelText;
        [SerializeField] private Text ExperienceText;
        [SerializeField] private Image ExperienceBar;
        [SerializeField] private Image Portrait;
        [SerializeField] private Button PortaitButton;

        public void SetExperience(string text)
        {
            ExperienceText.text = text;
        }

        /// <summary>
        /// Unity clamps fillAmount to 0..1, and the fill only shows when the Image uses the filled
        /// image type.
        /// </summary>
        public void SetExperienceBarFill(float amount)
        {
            ExperienceBar.fillAmount = amount;
        }

        public void SetLevel(string text)
        {
            LevelText.text = text;
        }

        public void SetPortrait(Sprite sprite)
        {
            Portrait.sprite = sprite;
        }

        public IObservable<Unit> OnPortaitButtonClicked()
        {
            return PortaitButton.OnClickAsObservable();
        }
    }
}
