/*
 * Ticked service for rush hour: reactive values for whether rush hour is active, the charges, the
 * rush time left and the time until the next charge. It also offers activation and a tutorial
 * display call.
 */
using UniRx;

namespace RushHour
{
    public interface IRushHourService : IService, IInitializable, ITickable, IDestroyable
    {
        ReactiveProperty<bool> IsRushHour { get; }
        float MaxCustomerModifier { get; }
        ReactiveProperty<int> Charges { get; }

        ReactiveProperty<float> RushTimeLeft { get; }
        ReactiveProperty<float> TimeUntilChargeGeneration { get; }

        void ActivateRushHour();
        void TutorialShowRushWidget();
    }
}
