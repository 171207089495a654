// Stand-in for UniRx.Triggers.ObservableTriggerExtensions (UniRx): trigger streams on a Component or GameObject, adding the trigger component on first use.
using UnityEngine;

namespace UniRx.Triggers
{
    public static partial class ObservableTriggerExtensions
    {
        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            return component.gameObject.UpdateAsObservable();
        }

        public static IObservable<Unit> UpdateAsObservable(this GameObject gameObject)
        {
            var trigger = gameObject.GetComponent<ObservableUpdateTrigger>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<ObservableUpdateTrigger>();
            }

            return trigger.UpdateAsObservable();
        }
    }
}
