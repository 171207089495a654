/*
 * Maps enums and item names to sprites assigned in the asset, so UI code asks for an icon by
 * meaning instead of holding sprite references. Some lookups are switches that return a named
 * field. Others index an array directly with an enum's integer value. Unmatched values are handled
 * differently: GetIcon returns null, while the gem, emoji and stat lookups fall back to a default
 * sprite.
 */
using GymWorld;
using UnityEngine;

[CreateAssetMenu(fileName = "GameIcons", menuName = "Settings/Icons")]
public class IconSettings : GymWorld.Settings
{
     #region General Icons
     [Header("GeneralIcons")]
     public Sprite CoinsIcon;
     public Sprite TimerIcon;
     public Sprite MaleIcon;
     /// <summary>
     /// Only the three icons above are public. These are private serialized fields, so other code
     /// reaches them through the lookup methods below.
     /// </summary>
     [SerializeField] private Sprite XPIcon;
     [SerializeField] private Sprite CrownIcon;
     [SerializeField] private Sprite StaffIcon;
     [SerializeField] private Sprite HardCurrencyIcon;
     [SerializeField] private Sprite GoToCommandIcon;
     [SerializeField] private Sprite RetentionIcon;
     [SerializeField] private Sprite DecorationRadiusIcon;
     [SerializeField] private Sprite FemaleIcon;
     [SerializeField] private Sprite StrainIcon;
     [SerializeField] private Sprite MysteryManIcon;
     #endregion

     #region Contract Rewards
     /// <summary>
     /// Indexed by ContractLength's integer value, so the element order in the asset must follow
     /// the enum's order.
     /// </summary>
     [Header("ContractRewardIcons")]
     [SerializeField] private Sprite[] ContractRewardIcons;
     #endregion

     #region SectionIcons
     /// <summary>
     /// Indexed by SectionIconType's integer value, under the same ordering rule as the contract
     /// icons.
     /// </summary>
     [Header("SectionIcons")]
     [SerializeField] private Sprite[] SectionIcons;
     #endregion

     #region CompetitionIcons
     [Header("CompetitionIcons")]
     [SerializeField] private Sprite StrengthIcon;
     [SerializeField] private Sprite SpeedIcon;
     [SerializeField] private Sprite BeautyIcon;
     #endregion

     #region GemChests
     [Header("GemChestIcons")]
     [SerializeField] private Sprite GemChest1;
     [SerializeField] private Sprite GemChest2;
     [SerializeField] private Sprite GemChest3;
     [SerializeField] private Sprite GemChest4;
     [SerializeField] private Sprite GemChest5;
     #endregion

     #region Emote Icons
     [Header("EmojiIcons")]
     [SerializeField] private Sprite Happy;
     [SerializeField] private Sprite Angry;
     [SerializeField] private Sprite InLove;
     [SerializeField] private Sprite Tired;
     [SerializeField] private Sprite Steaming;
     [SerializeField] private Sprite Trophy;
     [SerializeField] private Sprite Sad;
     #endregion

     #region Sprite Retrieval
     /// <summary>
     /// Any IconType value without a case here returns null, not a fallback sprite.
     /// </summary>
     public Sprite GetIcon(IconType type)
     {
          switch (type)
          {
               case IconType.Coins:
                    return CoinsIcon;
               case IconType.Crowns:
                    return CrownIcon;
               case IconType.Staff:
                    return StaffIcon;
               case IconType.HardCurrency:
                    return HardCurrencyIcon;
               case IconType.GoToCommand:
                    return GoToCommandIcon;
               case IconType.Timer:
                    return TimerIcon;
               case IconType.Retention:
                    return RetentionIcon;
               case IconType.DecorationRadius:
                    return DecorationRadiusIcon;
               case IconType.Male:
                    return MaleIcon;
               case IconType.Female:
                    return FemaleIcon;
               case IconType.Strength:
                    return StrengthIcon;
               case IconType.Speed:
                    return SpeedIcon;
               case IconType.Beauty:
                    return BeautyIcon;
               case IconType.XPIcon:
                    return XPIcon;
               case IconType.Strain:
                    return StrainIcon;
               case IconType.MysteryMan:
                    return MysteryManIcon;
          }

          return null;
     }

     public Sprite GetContractRewardIcon(ContractLength contractLength)
     {
          // There is no bounds check: an enum value of 3 with only three sprites assigned throws
          // IndexOutOfRangeException.
          return ContractRewardIcons[(int)contractLength];
     }

     public Sprite GetGemItemSprite(string itemName)
     {
          // Names must match exactly, including case, so "large gem chest" would not match.
          switch (itemName)
          {
               case "Gems":
                    return GemChest1;
               case "Pile of Gems":
                    return GemChest2;
               case "Small Gem Chest":
                    return GemChest3;
               case "Medium Gem Chest":
                    return GemChest4;
               case "Large Gem Chest":
                    return GemChest5;
          }
          // Any other name, including null, gets the same sprite as "Gems".
          return GemChest1;
     }

     public Sprite GetEmojiSprite(EmojiType emoji)
     {
          switch (emoji)
          {
               case EmojiType.Happy:
                    return Happy;
               case EmojiType.Angry:
                    return Angry;
               case EmojiType.InLove:
                    return InLove;
               case EmojiType.Tired:
                    return Tired;
               case EmojiType.Steaming:
                    return Steaming;
               case EmojiType.Trophy:
                    return Trophy;
               case EmojiType.Sad:
                    return Sad;
          }

          // Any EmojiType without a case gets the Happy sprite.
          return Happy;
     }

     public Sprite GetSectionSprite(SectionIconType section)
     {
          // The enum value picks the array slot, so an out-of-range value throws.
          return SectionIcons[(int)section];
     }

     public Sprite GetStatSprite(StatName stat)
     {
          switch (stat)
          {
               case StatName.Strength:
                    return GetIcon(IconType.Strength);
               case StatName.Speed:
                    return GetIcon(IconType.Speed);
               case StatName.Beauty:
                    return GetIcon(IconType.Beauty);
          }

          // Any other StatName gets the Beauty icon, because every stat lookup goes through
          // GetIcon.
          return GetIcon(IconType.Beauty);
     }
     #endregion
}
