/*
 * Equipment panel built on the physical-entity panel. It adds an upgrade-click observable and
 * setters for use time, coin reward, stamina text with an icon color, and a stat icon with its
 * text.
 */
using UniRx;
using UnityEngine;

namespace EntitySelection
{
    public interface IEquipmentViewPresenter : IPhysicalEntityViewPresenter
    {
        IObservable<Unit> OnUpgradeButtonClicked { get; }

        void SetTimeUse( string text );
        void SetCoinReward( string text );
        void SetStamina( string text, Color iconColor );
        void SetStat( Sprite icon, string text );
    }
}
