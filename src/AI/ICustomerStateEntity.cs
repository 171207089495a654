/*
 * Gives an entity its current Stamina and access to its BatteryWidgetController.
 */
using BatteryWidget;

namespace AI
{
    public interface ICustomerStateEntity : IEntity
    {
        Stamina Stamina { get; }

        BatteryWidgetController GetBatteryController();
    }
}
