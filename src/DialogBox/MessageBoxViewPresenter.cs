/*
 * Unity view for a plain message. SetDescription writes the text directly into the serialized
 * Text.
 */
namespace DialogBox
{
    using UnityEngine;
    using MVC;
    using UnityEngine.UI;

    public class MessageBoxViewPresenter : BaseViewPresenter, IMessageBoxViewPresenter
    {
        [SerializeField]
        private Text Description;

        public void SetDescription(string text)
        {
            Description.text = text;
        }
    }
}
