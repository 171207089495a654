// Stand-in for UniRx.UnityUIComponentExtensions (UniRx): uGUI events as streams.
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return FromUnityEvent(button.onClick);
        }

        /// <summary>
        /// Sends the slider's current value on subscribe, then each change.
        /// </summary>
        public static IObservable<float> OnValueChangedAsObservable(this Slider slider)
        {
            return Rx.Defer(() => Rx.StartWith(FromUnityEvent(slider.onValueChanged), slider.value));
        }

        /// <summary>
        /// Sends the field's current text on subscribe, then each change.
        /// </summary>
        public static IObservable<string> OnValueChangedAsObservable(this InputField inputField)
        {
            return Rx.Defer(() => Rx.StartWith(FromUnityEvent(inputField.onValueChanged), inputField.text));
        }

        private static IObservable<Unit> FromUnityEvent(UnityEvent unityEvent)
        {
            return Rx.Create<Unit>(observer =>
            {
                UnityAction listener = () => observer.OnNext(Unit.Default);
                unityEvent.AddListener(listener);
                return System.Reactive.Disposables.Disposable.Create(() => unityEvent.RemoveListener(listener));
            });
        }

        private static IObservable<T> FromUnityEvent<T>(UnityEvent<T> unityEvent)
        {
            return Rx.Create<T>(observer =>
            {
                UnityAction<T> listener = value => observer.OnNext(value);
                unityEvent.AddListener(listener);
                return System.Reactive.Disposables.Disposable.Create(() => unityEvent.RemoveListener(listener));
            });
        }
    }
}
