/*
 * Points a barista at the gym's bar and its staff spot, both read afresh on each access.
 */
namespace AI
{
    using UnityEngine;

    public class BarTarget : TargetPositionBase, ITargetPosition, IEntity
    {
        public Transform Target => _gymService.BaristaBar.StaffPos;

        public BarView BarView => _gymService.BaristaBar;

        public CustomerSex BaristaSex { get; set; }
    }
}
