/*
 * Base selection panel holding the entity name label. Show toggles the panel's whole GameObject on
 * or off.
 */
namespace EntitySelection
{
    using UnityEngine;
    using MVC;
    using UnityEngine.UI;

    public class EntityViewPresenter : BaseViewPresenter, IEntityViewPresenter
    {
        [SerializeField]
        protected Text Name;

        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }
        
        public void SetName(string text)
        {
            Name.text = text;
        }
    }
}
