/*
 * Button view for a regular customer, showing a portrait, a name and a check mark. Clicks are
 * exposed as an observable, and SetSelected toggles the check mark.
 */
namespace EntitySelection
{
    using UnityEngine;
    using MVC;
    using UniRx;
    using UnityEngine.UI;

    public class RegularButtonViewPresenter : BaseViewPresenter, IRegularButtonViewPresenter
    {
        [SerializeField]
        private Image Portrait;

        [SerializeField]
        private Text Name;

        [SerializeField]
        private Button Button;

        [SerializeField]
        private GameObject CheckMark;

        public IObservable<Unit> OnSelected()
        {
            return Button.OnClickAsObservable();
        }
        
        /// <summary>
        /// Activates or deactivates the check mark's GameObject.
        /// </summary>
        public void SetSelected(bool selected)
        {
            CheckMark.SetActive(selected);
        }

        public void SetName(string text)
        {
            Name.text = text;
        }

        public void SetPortrait(Sprite sprite)
        {
            Portrait.sprite = sprite;
        }
    }
}
