/*
 * Gym cleanliness service that is initialised, ticked and destroyable. It cleans the gym and
 * signals that, recalculates an income value, and exposes cleanliness, supplies and supply
 * recharge time reactively.
 */
using UniRx;

namespace RenneTro
{
    public interface IRenneTroService : IService, IInitializable, ITickable, IDestroyable
    {
        void CleanGym();

        int IncomeRecalculate(int income);

        ReactiveProperty<float> GymCleanliness { get; }
        ReactiveProperty<int> CleaningSupplies { get; }
        ReactiveProperty<float> CleaningSuppliesRechargeTimer { get; }

        IObservable<Unit> OnGymCleaned();
    }
}
