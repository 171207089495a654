/*
 * Shows or hides one notification dot image for a configured window type by listening to the
 * shared dot stream and passing matching states to SetHighlight.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class DotNotificationDrawer : MonoBehaviour
{
    [SerializeField]
    private Image NotificationDot;
        
    [SerializeField] 
    private WindowType WindowsType;
        
    void Start()
    {
        var dotHighlightService = Singleton<ServiceLocator>.Instance.GetService<IDotHighlightService>();
        // The subscription is disposed when this object is destroyed.
        dotHighlightService.OnWindowTypeStateChange()
            .Subscribe(t =>
            {
                var windowType = t.Item1;
                var dotHighlightState = t.Item2;

                // Pairs for other window types are ignored, and only pairs published after Start
                // subscribed arrive here.
                if (windowType != WindowsType)
                {
                    return;
                }
                
                dotHighlightService.SetHighlight(NotificationDot, dotHighlightState);
            })
            .AddTo(this);
    }
}
