/*
 * Wires the shop at install time. It builds one section controller each for Equipment, Furniture
 * and Decoration, all on the same shop view presenter. It pairs each section with the
 * ISectionViewPresenter component found on its serialized object. Both maps go into a
 * ShopController, which is then registered with the service locator.
 */
using System.Collections.Generic;
using MVC;
using Sections;
using UnityEngine;

namespace ShopWidget
{

    public class ShopInstaller : Installer<ShopController>
    {
        [SerializeField] private ShopViewPresenter ShopViewPresenter;
        [SerializeField] private SectionViewPresenter SectionEquipment;
        [SerializeField] private SectionViewPresenter SectionFurniture;
        [SerializeField] private SectionViewPresenter SectionDecoration;

        protected override void Install()
        {
            // base.Install runs before _controller is assigned below, so it sees no controller
            // from this method.
            base.Install();

            // All three controllers share ShopViewPresenter and therefore its pool of item cards.
            // Each controller's Focus hides the pool and refills it with its own items.
            Dictionary<ShopSection, IShopSectionController> sectionControllers
                = new Dictionary<ShopSection, IShopSectionController>
                  {
                      { ShopSection.Equipment, new ShopEquipmentController(ShopViewPresenter) },
                      { ShopSection.Furniture, new ShopFurnitureController(ShopViewPresenter) },
                      { ShopSection.Decoration, new ShopDecorationsController(ShopViewPresenter)}
                  };

            Dictionary<ShopSection, ISectionViewPresenter> sectionPresenters
                = new Dictionary<ShopSection, ISectionViewPresenter>
                  {
                      { ShopSection.Equipment, SectionEquipment.GetComponent<ISectionViewPresenter>() },
                      { ShopSection.Furniture, SectionFurniture.GetComponent<ISectionViewPresenter>() },
                      { ShopSection.Decoration, SectionDecoration.GetComponent<ISectionViewPresenter>() }
                  };

            _controller = new ShopController(ShopViewPresenter, sectionControllers, sectionPresenters);

            // Registering makes this ShopController available to other code through
            // ServiceLocator.
            ServiceLocator.Instance.RegisterService(_controller);
        }
    }
}
