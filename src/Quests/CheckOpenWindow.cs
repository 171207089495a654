/*
 * Tracks whether a window, or a given shop section, is open. With CheckIfClosedInstead set, it
 * tracks closed instead. Each result is delayed by one frame.
 */
using UniRx;
using UnityEngine;

namespace Quests {

  [CreateAssetMenuAttribute(menuName = "Quests/Check/OpenWindow")]
  internal class CheckOpenWindow : QuestCheck {

    [SerializeField] WindowType Type;
    [SerializeField] ShopWidget.ShopSection ShopSectionType;
    [SerializeField] bool CheckIfClosedInstead;

    public override IObservable<bool> OnCheckChanged(string id) {
      var windowService = Singleton<ServiceLocator>.Instance.GetService<IWindowService>();
      // Any means the check is about the window itself, not a shop section.
      if (ShopSectionType == ShopWidget.ShopSection.Any) {
        // XOR with CheckIfClosedInstead flips the result, so a true status with the flag set gives
        // false.
        return windowService.GetWindowStatus(Type)
          .Select(status => status ^ CheckIfClosedInstead)
          .DelayFrame(1);
      } else {
        var shopController = Singleton<ServiceLocator>.Instance.GetService<ShopWidget.IShopController>();
        return windowService.GetWindowStatus(WindowType.Shop)
          .CombineLatest(
            shopController.CurrentShopSection,
            (isShopOpen, section) => {
              // Because == binds tighter than ^, this is (section == ShopSectionType) XOR flag.
              // The shop must still be open, so with the flag set the check passes only while the
              // shop is open on a different section.
              var barricadeShopCheck = section == ShopSectionType ^ CheckIfClosedInstead;
              return isShopOpen && barricadeShopCheck;
            }
          )
          .DelayFrame(1);
      }
    }
  }
}
