/*
 * Read-only adapter over a regular customer, exposing its name and an observable portrait sprite
 * for the assignment UI.
 */
namespace EntitySelection
{
    using UnityEngine;
    using UniRx;
    using MVC;

    public class RegularCustomerAssignmentModel
    {
        private readonly RegularCustomer _regularCustomer;

        public RegularCustomerAssignmentModel(RegularCustomer regularCustomer)
        {
            _regularCustomer = regularCustomer;
        }

        public string Name
        {
            get
            {
                return _regularCustomer.Name;
            }
        }

        /// <summary>
        /// Looks up the photo studio service on every read. It asks for a sprite built from the
        /// customer's visual data, sex and name, which arrives through the returned observable.
        /// </summary>
        public IObservable<Sprite> Portrait
        {
            get
            {
                var service = Singleton<ServiceLocator>.Instance.GetService<IPhotoStudioService>();

                return service.GetSpriteFor(
                    _regularCustomer.State.CharacterVisualData,
                    _regularCustomer.CustomerSex,
                    _regularCustomer.Name);
            }
        }
    }
}
