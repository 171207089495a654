/*
 * Adds no members to the name panel; it sits between it and the physical entity panels.
 */
namespace EntitySelection
{
    using UnityEngine;

    public class PhysicalEntityViewPresenter : EntityViewPresenter, IPhysicalEntityViewPresenter
    {
    }
}
