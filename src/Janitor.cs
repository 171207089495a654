/*
 * A staff view whose target is a bucket. When the RenneTro service exists, it creates a Cleaning
 * entity bound to its own object and registers that entity and the broom animator with its entity
 * container. It then ticks the cleaning entity every frame; without the service it does nothing
 * each frame.
 */
using AI;
using RenneTro;
using UnityEngine;

public class Janitor : StaffMemberView
{
    BucketTarget _target;

    protected override void Start()
    {
        _dirtService = Singleton<ServiceLocator>.Instance.GetService<IRenneTroService>();

        if(_dirtService != null)
        {
            _cleaning = new Cleaning(gameObject);

            EntityContainer.AddEntity(_cleaning);
            EntityContainer.AddEntity(GetComponent<BroomAnimator>());
        }

        base.Start();
    }

    void Update()
    {
        if (_dirtService == null)
        {
            return;
        }

        _cleaning.CleaningTick();
    }

    protected override ITargetPosition GetTarget()
    {
        if (_target == null)
        {
            _target = new BucketTarget();
        }

        return _target;
    }
    
    IRenneTroService _dirtService;
    Cleaning _cleaning;
}
