/*
 * A staff view that toggles a massage state through its animator entity, firing the masseuse
 * straddle trigger on start and FinishUse on stop. The IsMassaging flag makes repeated calls to
 * either method do nothing until the other one is called.
 */
using AI;
using UnityEngine;

public class Masseuse : StaffMemberView
{
    MasseuseBedTarget _target;

    public bool IsMassaging { get; private set;}

    protected override void Start() {
        base.Start();
    }

    public void Massage() 
    {
        var animator = EntityContainer.GetEntity<IAnimatorEntity>();
        if(animator == null || IsMassaging)
        {
            return;
        }
        animator.SetTrigger("MasseuseStraddle");
        IsMassaging = true;
    }

    public void StopMassage() 
    {
        var animator = EntityContainer.GetEntity<IAnimatorEntity>();
        if(animator == null || !IsMassaging){
            return;
        }
        animator.SetTrigger("FinishUse");
        IsMassaging = false;
    }

    protected override ITargetPosition GetTarget()
    {
        if (_target == null)
        {
            _target = new MasseuseBedTarget();
        }
        return _target;
    }
}
