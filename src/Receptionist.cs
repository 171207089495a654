/*
 * A staff view whose target is the reception desk. It fires the reception straddle and FinishUse
 * triggers on its animator entity to start and end a greeting.
 */
using AI;
using UnityEngine;

public class Receptionist : StaffMemberView
{
    ReceptionTarget _target;

    public void GreetCustomer()
    {
        EntityContainer.GetEntity<AnimatorEntity>().SetTrigger("ReceptionStraddle");
    }

    public void StopGreet()
    {
        EntityContainer.GetEntity<AnimatorEntity>().SetTrigger("FinishUse");
    }

    protected override ITargetPosition GetTarget()
    {
        if (_target == null)
        {
            _target = new ReceptionTarget();
        }
        return _target;
    }
}
