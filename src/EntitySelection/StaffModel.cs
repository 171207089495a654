/*
 * Wraps one staff member's view and exposes what the selection panel needs about that person:
 * position label, portrait stream, contract time, the trainer's style and assigned regular
 * customer, extension pricing and dismissal state. Reads go mostly through the view's Contract.
 * Changes are handed to the staff service, and regular customers come from the visit director
 * service. Both services are fetched from the service locator once, when the model is built, so
 * the locator must already hold them at that point.
 */
using System.Linq;
using UnityEngine;
using UniRx;
using EntitySelection;

namespace EntitySelection
{
    /// <summary>
    /// After the EntityView represents the entity you can 
    /// have some logic about it in a Model
    /// E.g. StaffModel contains logic for contract extension
    /// </summary>
    public class StaffModel
    {
        private readonly IStaffMemberView _staffMemberView;
        private readonly IStaffService _staffService;
        private readonly IVisitDirectorService _visitDirector;

        public StaffModel(IStaffMemberView staffMemberView)
        {
            _staffMemberView = staffMemberView;
            _staffService = ServiceLocator.Instance.GetService<IStaffService>();
            _visitDirector = ServiceLocator.Instance.GetService<IVisitDirectorService>();
        }

        public string Position
        {
            // The staff type's enum name, upper-cased.
            get { return _staffMemberView.Contract.StaffType.ToString().ToUpper(); }
        }

        public StaffContract Contract
        {
            get { return _staffMemberView.Contract; }
        }

        public IObservable<Sprite> Portrait
        {
            get
            {
                var photoStudioService = ServiceLocator.Instance.GetService<IPhotoStudioService>();
                // The photo studio service is looked up again on every read of this property, and
                // is asked for the portrait matching the contract's visual data, sex and name.
                return photoStudioService.GetSpriteFor(_staffMemberView.Contract.CharacterVisualData, _staffMemberView.Contract.Sex, Contract.Name);
            }
        }

        public IObservable<double> TimeLeft
        {
            get { return Contract.TimeLeft; }
        }

        public TrainingStyle TrainingStyle
        {
            set { _staffService.PersonalTrainerTrainingStyle = value; }
            get { return _staffService.PersonalTrainerTrainingStyle; }
        }

        public RegularCustomerAssignmentModel[] RegularCustomers
        {
            // Builds a new array of wrapper models on every read, one per regular customer, in the
            // director's order.
            get { return _visitDirector.RegularCustomers.Select(regular => new RegularCustomerAssignmentModel(regular)).ToArray(); }
        }

        public string PersnalTrainerAssignee
        {
            set
            {
                // Customers are matched by name, so the first customer with that name wins; when
                // none matches, the service is handed null.
                RegularCustomer assignee = _visitDirector.RegularCustomers.FirstOrDefault(r => r.Name == value);
                _staffService.AssignTrainerTo(assignee);
            }
            get
            {
                RegularCustomer assignee = _staffService.GetAssigneeForTrainer();
                return assignee != null ? assignee.Name : null;
            }
        }

        public int GetPriceForExtension(ContractLength contractLength)
        {
            // Costs are cached on the contract itself, so each length is computed at most once per
            // contract.
            if (!Contract.ExtensionCosts.ContainsKey(contractLength))
            {
                int[] staffCosts = _staffService.CalculateContractCosts();
                // The service computes costs for every length, but only the requested one is
                // stored, picked by the enum's integer value: a length whose value is 2 stores
                // staffCosts[2].
                Contract.ExtensionCosts.Add(contractLength, staffCosts[(int) contractLength]);
            }

            return Contract.ExtensionCosts[contractLength];
        }

        public void ExtendContract(ContractLength contractLength)
        {
            _staffService.ExtendContract(Contract, contractLength);
        }

        public bool IsDismissed()
        {
            // A member counts as dismissed once the service's contract list no longer holds this
            // view's contract.
            return !_staffService.StaffContracts.Contains(_staffMemberView.Contract);
        }

        public GameObject GetStaffGameObject()
        {
            return _staffMemberView.gameObject;
        }
    }
}
