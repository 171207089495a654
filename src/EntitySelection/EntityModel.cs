/*
 * Wraps a selected entity view for the selection panels and turns its usage countdown into display
 * strings. When the view has a usable part, its float TimeLeft stream is formatted and relayed
 * through a subject. The public TimeLeft observable starts with the entity's full usage time, so a
 * subscriber always receives a value at once. Disposing the model ends the subscription to the
 * source countdown.
 */
namespace EntitySelection
{
    using UnityEngine;
    using UniRx;

    public class EntityModel : System.IDisposable
    {
        private readonly IEntityView _entityView;
        private readonly Subject<string> _timeLeftSubject;
        /// <summary>
        /// Owns the subscription to the usable view's countdown, and Dispose releases it.
        /// </summary>
        private readonly CompositeDisposable _disposables;

        public EntityModel(IEntityView entityView)
        {
            _entityView = entityView;
            _timeLeftSubject = new Subject<string>();
            _disposables = new CompositeDisposable();

            // Only usable entities count down while in use.
            if (_entityView.UsableEntityView != null)
            {
                _entityView.UsableEntityView.TimeLeft.Subscribe(OnEquipmentTimeUseChanged).AddTo(_disposables);
            }
        }

        public PhysicalEntity Entity
        {
            get
            {
                return _entityView.Entity;
            }
        }

        /// <summary>
        /// Each subscriber first receives the full use time, then live updates. For an entity that
        /// is not Equipment the first value is null.
        /// </summary>
        public IObservable<string> TimeLeft
        {
            get
            {
                return _timeLeftSubject.StartWith(FormatEquipmentUsageTimeString());
            }
        }

        public void Highlight()
        {
        }

        public void Dispose()
        {
            _disposables.Dispose();
        }

        /// <summary>
        /// Formats the equipment's full UseTime, not the remaining time. It returns null for
        /// entities that are not Equipment.
        /// </summary>
        private string FormatEquipmentUsageTimeString()
        {
            var equipment = Entity as Equipment;

            if (equipment != null)
            {
                var usageTime = equipment.Usable.UseTime;
                var timeString = TimeUtil.UsageTimeToString(usageTime);

                return timeString;
            }
            return null;
        }

        /// <summary>
        /// A negative time left is treated as not in use, so the full use time is shown again. Zero
        /// or more is formatted as remaining time.
        /// </summary>
        private void OnEquipmentTimeUseChanged(float timeLeft)
        {
            string displayedTime;
            if (timeLeft < 0)
            {
                displayedTime = FormatEquipmentUsageTimeString();
            }
            else
            {
                displayedTime = TimeUtil.UsageTimeToString(timeLeft);
            }

            _timeLeftSubject.OnNext(displayedTime);
        }
    }
}
