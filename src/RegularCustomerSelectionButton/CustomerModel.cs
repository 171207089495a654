/*
 * Wraps one RegularCustomer for the selection bar and exposes its name, idle state and a portrait
 * stream. The controller reads these for each slot, and the model unwraps RegularCustomer again
 * when a slot is selected.
 */
using UniRx;
using UnityEngine;

namespace RegularCustomerSelectionButton
{
    public class CustomerModel : ICustomerModel
    {
        private readonly RegularCustomer _regularCustomer;

        public CustomerModel(RegularCustomer regularCustomer)
        {
            _regularCustomer = regularCustomer;
        }

        public string Name => _regularCustomer.Name;

        public IObservable<Sprite> Portrait
        {
            get
            {
                // The service is looked up on every read, so each read of Portrait makes a new
                // sprite request.
                IPhotoStudioService photoStudio = Singleton<ServiceLocator>.Instance.GetService<IPhotoStudioService>();

                return photoStudio.GetSpriteFor(_regularCustomer.State.CharacterVisualData,
                    _regularCustomer.CustomerSex, Name);
            }
        }

        public IObservable<bool> OnIdleChanged => _regularCustomer.OnIdleChanged();
        public bool IsIdle => _regularCustomer.IsIdle();

        public RegularCustomer RegularCustomer => _regularCustomer;
    }
}
