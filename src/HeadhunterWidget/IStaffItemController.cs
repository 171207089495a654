/*
 * Controller for one staff card. It is set up from StaffHireOptions and a description, and tracks
 * its hire state and staff type. It holds contract costs, opens options, hires for a
 * ContractLength or dismisses, flips, and updates costs against the player's current coins.
 */
using UnityEngine;

namespace HeadhunterWidget
{
    public interface IStaffItemController
    {
        bool IsHired { get; }
        StaffType StaffType { get; }
        /// <summary>
        /// An int array, the same type that IStaffService.CalculateContractCosts returns.
        /// </summary>
        int[] ContractCosts { get; set; }
        /// <summary>
        /// isHired and isFront both default to true, so a call with only the first two arguments
        /// sets up a hired, face-up card.
        /// </summary>
        void InitItem( StaffHireOptions staffHireOptions, string description, bool isHired = true, bool isFront = true );
        void OpenOptions( bool shouldOpen );
        void UpdateCostAndFreeContracts( long currentCoins );
        StaffHireOptions GetHireOptions();
        void Hire( ContractLength duration );
        void Dismiss();
        void Flip( bool toFront );
        void UpdateCostToFlipValue( int cost );
        void UpdateHireOptions( StaffHireOptions staffHireOptions, string description );
        void SetSiblingIndex( int index );
        void SetCardToFrontVisible();
    }
}
