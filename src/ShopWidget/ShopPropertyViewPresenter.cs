/*
 * General property row. It sets the icon sprite and its tint plus the text; shop cards pass white
 * when no tint is given.
 */
namespace ShopWidget
{
    using MVC;
    using UnityEngine;
    using UnityEngine.UI;

    public class ShopPropertyViewPresenter : BaseViewPresenter
    {
        [SerializeField] private Text PropertyText;
        [SerializeField] private Image PropertyIcon;

        public void SetIcon(Sprite sprite, Color colorization)
        {
            PropertyIcon.sprite = sprite;
            PropertyIcon.color = colorization;
        }

        public void SetText(string text)
        {
            PropertyText.text = text;
        }
    }
}
