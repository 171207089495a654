/*
 * Staff service. It holds reactive collections of contracts and awarded contracts, lists of active
 * and dismissed member views, the trainer's style and a reactive janitor timer. It hires, extends
 * contracts, dismisses by type, assigns the trainer, awards and counts free contracts, computes
 * contract costs, and keeps unhired hire options for each staff type.
 */
using System.Collections.Generic;
using UniRx;

public interface IStaffService : IService
{
    ReactiveCollection<StaffContract> StaffContracts { get; }
    ReactiveCollection<ContractLength> AwardedContracts { get; }
    List<StaffMemberView> StaffMemberViews { get; }
    List<StaffMemberView> DismissedStaffMemberViews { get; }
    TrainingStyle PersonalTrainerTrainingStyle { get; set; }

    void ExtendContract( StaffContract contract, ContractLength contractLength );
    void Hire( StaffContract contract );
    void AssignTrainerTo( RegularCustomer customer );
    void AwardContractReward( ContractLength reward, int amount );
    /// <summary>
    /// Returns the awarded count for a single ContractLength.
    /// </summary>
    int GetAwardedContracts( ContractLength length );
    StaffContract GetContractFor( StaffType staffType );
    /// <summary>
    /// Generic view lookup, constrained to StaffMemberView subclasses.
    /// </summary>
    T GetStaffView<T>() where T : StaffMemberView;
    RegularCustomer GetAssigneeForTrainer();
    void Dismiss( StaffType staffType );
    void StaffMemberAboutToBeDestroyed( StaffMemberView staffMember );
    /// <summary>
    /// Returns an int array, the same type that IStaffItemController.ContractCosts holds.
    /// </summary>
    int[] CalculateContractCosts();
    /// <summary>
    /// Saved unhired options are keyed by StaffType, so each type holds at most one entry.
    /// </summary>
    Dictionary<StaffType, HeadhunterWidget.StaffHireOptions> SavedUnhiredStaff { get; }
    ReactiveProperty<float> JanitorCleaningTimer { get; }
}
