/*
 * One slot in the drawer, showing a regular's portrait, name, injured icon and notification dot
 * and reporting clicks as OnSelected. Enable toggles the whole GameObject, which is how hidden
 * pooled slots are switched back on during a rebuild.
 */
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace RegularCustomerSelectionButton
{
    public class RegularSlotViewPresenter :
        BaseViewPresenter,
        IRegularSlotViewPresenter
    {
        [SerializeField] private Image Portrait;
        [SerializeField] private Text Name;
        [SerializeField] private Button Button;
        [SerializeField] private GameObject InjuredIcon;
        [SerializeField] private Image NotificationDot;

        /// <summary>
        /// Exposed so the dot highlight service can set this slot's idle state.
        /// </summary>
        public Image HighlightDot => NotificationDot;

        public void Enable(bool enable)
        {
            gameObject.SetActive(enable);
        }

        public IObservable<Unit> OnSelected => Button.OnClickAsObservable();

        public void SetName(string text)
        {
            Name.text = text;
        }

        public void SetPortrait(Sprite sprite)
        {
            Portrait.sprite = sprite;
        }

        public void SetInjured(bool injured)
        {
            InjuredIcon.SetActive(injured);
        }
    }
}
