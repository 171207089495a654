/*
 * Exposes an entity's maximum stamina as a read-only Stamina value.
 */
namespace AI
{
    public interface ICustomerInitialSettings : IEntity
    {
        Stamina MaxStamina { get; }
    }
}
