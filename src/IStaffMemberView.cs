/*
 * Staff member view that carries its contract and exposes its GameObject.
 */
using UnityEngine;

public interface IStaffMemberView
{
    StaffContract Contract { get; set; }
    GameObject gameObject { get; }
}
