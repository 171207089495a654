/*
 * Quest reward that looks up a physical entity in settings by the configured name, places a new
 * instance of it in the world, and returns a section icon with amount "1". A purchasable entity
 * has its coin cost set to zero before placement. An unknown name logs an error and places
 * nothing, but it still returns info with a null icon.
 */
using System.Linq;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = ("Quests/Reward/PhysicalEntity"))]
    internal class PhysicalEntityReward : Reward
    {
        [SerializeField]
        private string Name;

        public override RewardInfo GetRewardInfoAndAward()
        {
            IEntityPlacerService entityPlacerService = Singleton<ServiceLocator>.Instance.GetService<IEntityPlacerService>();
            ISettingsService settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
            IconSettings iconSettings = settingsService.Load<IconSettings>();

            // Takes the first entry whose Name matches exactly. Duplicate names resolve to the
            // earliest entry.
            PhysicalEntity entity = settingsService.GetAllPhysicalGameEntities().FirstOrDefault(f => f.Name == Name);
            // Uses Unity's object truthiness, so a missing match takes the error branch.
            if (entity)
            {
                // Later changes apply to this new instance, not to the entry returned from the
                // settings list.
                entity = Instantiate(entity);
                if (entity is IPurchasable)
                {
                    PurchasableEntityData purchasableData = ((IPurchasable)entity).GetPurchasable();
                    // Sets the placed reward's coin cost to zero.
                    purchasableData.CoinsCost = 0;
                }


                entityPlacerService.PlaceEntity(entity);
            }
            else
            {
                Debug.LogError("Unknown physical entity type: " + Name);
            }

            Sprite icon = null;
            // GetType().ToString() gives the namespace-qualified name, so the cases below match
            // only types declared outside any namespace. For example, a type Shop.Decoration would
            // fall to the default case.
            string entityType = entity != null ? entity.GetType().ToString() : string.Empty;
            switch (entityType)
            {
                case "Decoration":
                    icon = iconSettings.GetSectionSprite(SectionIconType.Decoration);
                    break;
                case "GymEquipment":
                    icon = iconSettings.GetSectionSprite(SectionIconType.Equipment);
                    break;
                case "Furniture":
                    icon = iconSettings.GetSectionSprite(SectionIconType.Furniture);
                    break;
                // Covers unknown types and the empty string from a failed lookup. The icon stays
                // null, while the amount still reads "1".
                default:
                    Debug.LogError("Icon not found for entity type: " + entityType);
                    break;
            }
            return new RewardInfo { RewardAmount = "1", RewardIcon = icon};
        }
    }
}
