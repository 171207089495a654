/*
 * Staff panel built on the base entity panel. It shows the totem, position, portrait, stars and
 * time left. It hosts three sub-panels: contract extension, training style and assignment. Each
 * sub-panel has an open-click observable and an OpenClose setter.
 */
using UniRx;
using UnityEngine;

namespace EntitySelection
{
    public interface IStaffViewPresenter : IEntityViewPresenter
    {
        void ShowTotem();
        void SetStaffPosition( string text );
        void SetPortrait( Sprite sprite );
        void SetStars( int stars );
        void SetTimeLeft( string text );
        void OpenCloseContractExtensionPanel( bool open );
        void SetExtensionButtonsToActiveColor( bool enabled );
        /// <summary>
        /// Both this stream and OnContractExtended carry a ContractLength. The confirm-button and
        /// price setters are keyed by the same type, so each length has its own button,
        /// confirmation and price.
        /// </summary>
        IObservable<ContractLength> OnContractExtensionButtonClicked();
        IObservable<Unit> OnContractExtensionOpenButtonClicked();
        void OpenCloseContractConfirmButton( ContractLength contractLength, bool open );
        IObservable<ContractLength> OnContractExtended();
        void SetExtensionPrice( ContractLength contractLength, string price, bool isRed );

        /// <summary>
        /// Personal-trainer info is toggled separately from the training-style and assignment
        /// sub-panels.
        /// </summary>
        void ShowPersonalTrainerInfo( bool show );
        void OpenCloseTrainingStyle( bool open );
        IObservable<Unit> OnTrainingStyleOpenButtonClicked();
        void SetTrainingStyle( TrainingStyle style );
        IObservable<TrainingStyle> OnTrainingStyleSelected();
        void OpenCloseAssignment( bool open );
        IObservable<Unit> OnAssignmentOpenButtonClicked();
        /// <summary>
        /// The clear call removes the existing regular buttons, and each instantiate call adds one
        /// more.
        /// </summary>
        void ClearRegularButtonViewPresenters();
        IRegularButtonViewPresenter InstantiateRegularButtonViewPresenter();
    }
}
