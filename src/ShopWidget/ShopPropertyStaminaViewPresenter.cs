/*
 * Stamina property row. It sets the row text and tints the inner image with the colour it is
 * given, which for shop cards is the stamina tier colour.
 */
namespace ShopWidget
{
    using MVC;
    using UnityEngine;
    using UnityEngine.UI;

    public class ShopPropertyStaminaViewPresenter : BaseViewPresenter
    {
        [SerializeField] private Text PropertyText;
        [SerializeField] private Image InsideImage;

        public void SetColor(Color color)
        {
            InsideImage.color = color;
        }

        public void SetText(string text)
        {
            PropertyText.text = text;
        }
    }
}
