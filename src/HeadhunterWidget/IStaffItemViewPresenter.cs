/*
 * View for one staff card inside a virtualised scroll list. It has click streams for hire, the
 * three contract durations, reject, locate and headhunt. Its setters cover the card's text,
 * portrait, costs, free contracts, remaining time, hired state and flip animation.
 */
using MVC;
using ScrollViewVirtualization;
using UniRx;
using UnityEngine;

namespace HeadhunterWidget
{
    public interface IStaffItemViewPresenter : IBaseViewPresenter, IScrollItemViewPresenter
    {
        IObservable<Unit> HireButtonClicked { get; }
        IObservable<Unit> DayButtonClicked { get; }
        /// <summary>
        /// Day, two-day and three-day clicks are separate streams rather than one stream carrying a
        /// length.
        /// </summary>
        IObservable<Unit> TwoDaysButtonClicked { get; }
        IObservable<Unit> ThreeDaysButtonClicked { get; }
        IObservable<Unit> RejectButtonClicked { get; }
        IObservable<Unit> LocateButtonClicked { get; }
        IObservable<Unit> HeadhuntButtonClicked { get; }
        void SetActive( bool active );
        /// <summary>
        /// isFront defaults to true, while SetAsHired has no default and must always be given.
        /// </summary>
        void InitItem( string name, string jobTitle, int stars, string description, string hireButtonText, bool SetAsHired, bool isFront = true );
        void SetPortrait( Sprite portrait );
        void OpenOptions( bool shouldOpen );
        void EnableHireButton( bool shouldEnable );
        /// <summary>
        /// Takes two parallel arrays: contract costs and, for each entry, whether the coins
        /// suffice.
        /// </summary>
        void SetContractCosts( int[] contractCosts, bool[] enoughCoins );
        void SetFreeContracts( int[] freeContractsCount );
        /// <summary>
        /// Remaining time is passed as a raw float, unlike the headhunt cost, which arrives as
        /// preformatted text.
        /// </summary>
        void SetRemainingTime( float timeLeft );
        void SetToHired();
        void AnimateFlip( bool toFront );
        void SetHeadhuntCost( string cost, bool enoughCoins );
        void UpdateNameStarsDescription( string name, int stars, string description );
        void SetSiblingIndex( int index );
        void SetCardToFrontVisible();
    }
}
