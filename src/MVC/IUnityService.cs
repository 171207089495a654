/*
 * Instantiates a prefab under a parent and returns it as the requested view-presenter type.
 */
using UnityEngine;

namespace MVC
{
    public interface IUnityService : IService
    {
        TViewPresenter InstantiateView<TViewPresenter>( GameObject prefab, Transform parent ) where TViewPresenter : IBaseViewPresenter;
    }
}
