/*
 * Creates the entity selection controller from the three inspector-assigned panel views and
 * registers it in the service locator. The selection service finds it there lazily.
 */
namespace EntitySelection
{
    using UnityEngine;
    using MVC;

    public class EntitySelectionInstaller : Installer<EntitySelectionController>
    {
        [SerializeField]
        private EquipmentViewPresenter EquipmentViewPresenter;

        [SerializeField]
        private FurnitureViewPresenter FurnitureViewPresenter;

        [SerializeField]
        private DecorationViewPresenter DecorationViewPresenter;

        /// <summary>
        /// The controller's constructor hides all three panels at once.
        /// </summary>
        protected override void Install()
        {
            base.Install();
            _controller = new EntitySelectionController(EquipmentViewPresenter, FurnitureViewPresenter, DecorationViewPresenter);
            Singleton<ServiceLocator>.Instance.RegisterService(_controller);
        }
    }
}
