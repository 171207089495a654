/*
 * Extends the equipment panel with furniture flavour and retention labels. The selection
 * controller fills those fields after the shared equipment fields.
 */
namespace EntitySelection
{
    using UnityEngine;
    using UnityEngine.UI;

    public class FurnitureViewPresenter : EquipmentViewPresenter, IFurnitureViewPresenter
    {
        [SerializeField]
        private Text FurnitureFlavour;

        [SerializeField]
        private Text Retention;

        public void SetFurnitureFlavour(string text)
        {
            FurnitureFlavour.text = text;
        }

        public void SetRetention(string text)
        {
            Retention.text = text;
        }
    }
}
