/*
 * Header view for the selected regular, showing a portrait and an upper-cased name and giving
 * click streams for the bio, close and gym buttons.
 */
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace RegularCustomerSelectionWidget
{
    public class BaseInfoViewPresenter :
        BaseViewPresenter,
        IBaseInfoViewPresenter
    {
        [SerializeField] private Image Portrait;
        [SerializeField] private Text Name;
        [SerializeField] private Button ViewBioButton;
        [SerializeField] private Button CloseButton;
        [SerializeField] private Button GymButton;

        public IObservable<Unit> OnViewBioButtonClicked => ViewBioButton.OnClickAsObservable();

        public IObservable<Unit> OnCloseButtonClicked => CloseButton.OnClickAsObservable();

        public IObservable<Unit> OnGymButtonClicked()
        {
            return GymButton.OnClickAsObservable();
        }

        public void SetName(string text)
        {
            // ToUpper uses the current culture; a null name throws NullReferenceException.
            Name.text = text.ToUpper();
        }

        public void SetPortrait(Sprite sprite)
        {
            Portrait.sprite = sprite;
        }
    }
}
