/*
 * Selection panel for decorations, adding radius, type and bonus labels to the shared name field.
 */
namespace EntitySelection
{
    using UnityEngine;
    using UnityEngine.UI;

    public class DecorationViewPresenter : PhysicalEntityViewPresenter, IDecorationViewPresenter
    {
        [SerializeField]
        private Text DecorationRadius;

        [SerializeField]
        private Text DecorationType;

        [SerializeField]
        private Text DecorationBonus;

        public void SetDecorationRadius(string text)
        {
            DecorationRadius.text = text;
        }

        /// <summary>
        /// Upper-cases the type here, so callers can pass the enum's plain ToString.
        /// </summary>
        public void SetDecorationType(string text)
        {
            DecorationType.text = text.ToUpper();
        }

        public void SetDecorationBonus(string text)
        {
            DecorationBonus.text = text;
        }
    }
}
