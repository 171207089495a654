/*
 * Passes a click on this object to the nearest ICollectableView found on it or its parents. The
 * view is looked up once in Start, and every click calls Collect on it and reports the click as
 * handled.
 */
using UnityEngine;

public class CollectInputModule : MonoBehaviour, IClickable
{
    private ICollectableView _collectableView;

    private void Start()
    {
        _collectableView = GetComponentInParent<ICollectableView>();
    }
    
    #region IInputModule members

    public InputModulePriority Priority => InputModulePriority.CollectCoins;

    public GameObject GetGameObject()
    {
        return gameObject;
    }
    #endregion

    #region IClickable members

        public bool OnClick(Ray ray)
        {
            _collectableView.Collect();
            // Always returns true, even when Collect does nothing.
            return true;
        }
    #endregion
}
