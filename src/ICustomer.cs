/*
 * Read-only customer contract: name, current and maximum stamina, and equipment-use state.
 */
using AI;
using UnityEngine;
using UniRx;

public interface ICustomer
{
    string Name
    {
        get;
    }

    Stamina Stamina
    {
        get;
    }

    Stamina MaxStamina
    {
        get;
    }

    CustomerEquipmentUse StateEquipmentUse
    {
        get;
    }
}
