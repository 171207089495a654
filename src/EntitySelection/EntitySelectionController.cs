/*
 * Fills the entity info panels for the current selection. Select hides all three panels on null.
 * Otherwise it shows only the panel that matches the entity's type, checking gym equipment first,
 * then furniture, then decoration, and fills that panel's fields. The selected model and its
 * time-left subscription are held in one composite disposable, which is cleared at the start of
 * every Select so the previous model stops updating its panel. Icon settings are loaded once in
 * the constructor, which also starts with every panel hidden.
 */
namespace EntitySelection
{
    using UnityEngine;
    using MVC;
    using UniRx;

    public class EntitySelectionController : IEntitySelectionController
    {
        private readonly CompositeDisposable _disposables;
        private readonly IEquipmentViewPresenter _equipmentViewPresenter;
        private readonly IFurnitureViewPresenter _furnitureViewPresenter;
        private readonly IconSettings _iconSettings;
        private readonly IDecorationViewPresenter _decorationViewPresenter;

        public EntitySelectionController(IEquipmentViewPresenter equipmentViewPresenter, IFurnitureViewPresenter furnitureViewPresenter, IDecorationViewPresenter decorationViewPresenter)
        {
            _equipmentViewPresenter = equipmentViewPresenter;
            _furnitureViewPresenter = furnitureViewPresenter;
            _decorationViewPresenter = decorationViewPresenter;
            _disposables = new CompositeDisposable();
            // Requires the settings service to be registered before this controller is built.
            _iconSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<IconSettings>();

            Select(null);
        }

        public void Select(EntityModel model)
        {
            // Clear disposes the previous model and its time subscription but keeps the container
            // usable for the entries added below.
            _disposables.Clear();

            if (model == null)
            {
                _equipmentViewPresenter.Show(false);
                _furnitureViewPresenter.Show(false);
                _decorationViewPresenter.Show(false);
                return;
            }

            // The controller now owns the model, and it is disposed on the next Select.
            _disposables.Add(model);
            model.Highlight();

            var entity = model.Entity;
            var gymEquipment = entity as GymEquipment;
            var furniture = entity as Furniture;
            var decoration = entity as Decoration;

            // Each panel's visibility comes from its own cast. The chain below fills at most one
            // panel.
            _equipmentViewPresenter.Show(gymEquipment != null);
            _furnitureViewPresenter.Show(furniture != null);
            _decorationViewPresenter.Show(decoration != null);

            if (gymEquipment != null)
            {
                PopulateDataForEntity(_equipmentViewPresenter, gymEquipment);
                PopulateDataForEquipment(_equipmentViewPresenter, model);
                PopulateDataForGymEquipment(gymEquipment);
            }
            else if (furniture != null)
            {
                PopulateDataForEntity(_furnitureViewPresenter, furniture);
                // Furniture reuses the equipment fields. PopulateDataForEquipment casts the entity
                // to Equipment, so this path requires furniture to be one.
                PopulateDataForEquipment(_furnitureViewPresenter, model);
                PopulateFurnitureView(furniture);
            }
            else if (decoration != null)
            {
                PopulateDataForEntity(_decorationViewPresenter, decoration);
                PopulateDecorationView(decoration);
            }
        }

        private void PopulateDataForEntity(IPhysicalEntityViewPresenter viewPresenter, IPurchasable purchasable)
        {
            viewPresenter.SetName(purchasable.GetName().ToUpper());
        }

        /// <summary>
        /// The time subscription is added to _disposables, so it stops on the next Select. Stamina
        /// of 5 shows as "+5", -3 as "-3" and 0 as "0". The stat icon and label are set only for
        /// gym equipment.
        /// </summary>
        private void PopulateDataForEquipment(IEquipmentViewPresenter viewPresenter, EntityModel model)
        {
            model.TimeLeft.Subscribe(viewPresenter.SetTimeUse).AddTo(_disposables);

            var equipment = (Equipment) model.Entity;
            var stamina = equipment.Usable.StaminaChange;
            // Restored stamina gets a leading plus, spent stamina already carries its minus.
            var staminaText = stamina.Value > 0 ? string.Format("+{0}", stamina.Value) : stamina.Value.ToString();
            viewPresenter.SetStamina(staminaText, stamina.Type.GetTierColor());

            var gymEquipment = equipment as GymEquipment;
            if (gymEquipment != null)
            {
                // The same stat value supplies both the sprite lookup and the upper-cased label.
                viewPresenter.SetStat(_iconSettings.GetStatSprite(gymEquipment.CompetitionStat), gymEquipment.CompetitionStat.ToString().ToUpper());
            }
        }

        private void PopulateDataForGymEquipment(GymEquipment gymEquipment)
        {
            _equipmentViewPresenter.SetCoinReward(gymEquipment.CoinRewardOnUse.ToString());
        }

        private void PopulateFurnitureView(Furniture furniture)
        {
            _furnitureViewPresenter.SetFurnitureFlavour(furniture.Flavour.ToString().ToUpper());
            var compensate = 0f;
            // Appends a percent sign to the number, so a chance of 15 shows as "15%".
            _furnitureViewPresenter.SetRetention((furniture.RetentionChance + compensate).ToString() + "%");
        }

        private void PopulateDecorationView(Decoration decoration)
        {
            // Only the type is filled here, and the view upper-cases it.
            _decorationViewPresenter.SetDecorationType(decoration.Type.ToString());
        }
    }
}
