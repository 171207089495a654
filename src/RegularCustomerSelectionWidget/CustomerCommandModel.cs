/*
 * Presents one queued command of a regular as a time label stream, an icon and an icon color, each
 * chosen by the command's name. Only "Use" and "Heal" get special handling. Every other name falls
 * back to the go-to icon, white, and the fixed "GOTO" label.
 */
using UniRx;
using UnityEngine;

namespace RegularCustomerSelectionWidget
{
    public class CustomerCommandModel : ICustomerCommandModel
    {
        private readonly CustomerCommand _command;
        private readonly RegularCustomer _regular;

        public CustomerCommandModel(CustomerCommand command, RegularCustomer regular)
        {
            _command = command;
            _regular = regular;
        }

        public CustomerCommand Command => _command;

        public IObservable<string> GetUseTime(bool isFirstCommand)
        {
            if (_command.Name == "Use")
            {
                // Without target equipment there is no use time to show, so the label is empty.
                if (_command.EntityView == null || _command.EntityView.Equipment == null)
                {
                    return Observable.Return(string.Empty);
                }

                // While this command is the one executing, each countdown value is shown;
                // otherwise, or when the countdown is -1, the equipment's full UseTime is shown.
                // Example: a queued second "Use" keeps showing its UseTime while the first
                // command's countdown ticks. StartWith shows UseTime before the first countdown
                // value arrives.
                return _regular.StateEquipmentUse.UsageCountdown.Select(usageCountdown =>
                {
                    if (_regular.RegularCommandExecutor.CommandBeingExecuted != _command || usageCountdown == -1)
                    {
                        usageCountdown = _command.EntityView.Equipment.Usable.UseTime;
                    }

                    return TimeUtil.TimeToString(usageCountdown);
                }).StartWith(TimeUtil.TimeToString(_command.EntityView.Equipment.Usable.UseTime));
            }

            return Observable.Return("GOTO");
        }

        public Sprite GetIcon()
        {
            if (_command.Name == "Use")
            {
                return _command.EntityView.Equipment.Purchasable.Image;
            }

            if (_command.Name == "Heal")
            {
                return Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<IconSettings>()
                    .GetIcon(IconType.Strain);
            }

            return Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<IconSettings>()
                .GetIcon(IconType.GoToCommand);
        }

        public Color GetIconColor()
        {
            if (_command.Name == "Heal")
            {
                return Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<ThemeSettings>().MainColor1;
            }

            return Color.white;
        }
    }
}
