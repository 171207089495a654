/*
 * Opens the window chosen in the inspector when the button is clicked; the service is looked up on
 * each click, and the click subscription ends with this component.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class OpenWindowButton : MonoBehaviour
{
    [SerializeField] private Button Button;
    [SerializeField] private WindowType windowType;

    private void Start()
    {
        Button.OnClickAsObservable().Subscribe(_ => OnClick()).AddTo(this);
    }

    private void OnClick()
    {
        Singleton<ServiceLocator>.Instance.GetService<IWindowService>()
            .OpenSpecificWindow(windowType);
    }
}
