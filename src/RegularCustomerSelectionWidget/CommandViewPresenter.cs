/*
 * One entry in the command queue, with a name, an icon or an empty placeholder, and an optional
 * cancel button.
 */
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace RegularCustomerSelectionWidget
{
    public class CommandViewPresenter :
        BaseViewPresenter,
        ICommandViewPresenter
    {
        [SerializeField] private Text Name;
        [SerializeField] private Image EmptyIcon;
        [SerializeField] private Image Image;
        [SerializeField] private Button CancelCommandButton;

        public IObservable<Unit> OnCancelCommandButtonClicked => CancelCommandButton.OnClickAsObservable();

        /// <summary>
        /// A null image marks the entry as empty, so the placeholder shows and the cancel button
        /// hides; with an image the button shows. QueueViewPresenter.ResetList clears entries this
        /// way.
        /// </summary>
        public void SetData(string text, Sprite image = null)
        {
            Name.text = text;
            // The cancel button is optional on the prefab, so every use of it is null-checked.
            if (CancelCommandButton != null)
            {
                CancelCommandButton.gameObject.SetActive(image != null);
            }

            EmptyIcon.gameObject.SetActive(image == null);
            Image.sprite = image;
        }

        public void SetIconColor(Color color)
        {
            Image.color = color;
        }

        public void IsCancelButtonEnabled(bool enabled)
        {
            if (CancelCommandButton != null)
            {
                CancelCommandButton.interactable = enabled;
            }
        }
    }
}
