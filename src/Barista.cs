/*
 * A staff view whose movement target is a bar target, created on first request and given the
 * barista's contract sex at that moment.
 */
using AI;
using UnityEngine;

public class Barista : StaffMemberView
{
    BarTarget _target;

    protected override ITargetPosition GetTarget()
    {
        if(_target == null)
        {
            _target = new BarTarget() { BaristaSex = Contract.Sex };
        }
        return _target;
    }
}
