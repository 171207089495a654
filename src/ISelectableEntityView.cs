/*
 * Selectable view exposing an entity view, a staff member view and its GameObject.
 */
using UnityEngine;

public interface ISelectableEntityView
{
    IEntityView EntityView { get; }
    IStaffMemberView StaffMemberView { get; }
    GameObject gameObject { get; }
}
