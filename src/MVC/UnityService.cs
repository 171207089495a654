/*
 * Clones a prefab under the given parent and returns the requested presenter, looked up with
 * GetComponent on the clone's root object only.
 */
using UnityEngine;
using Object = UnityEngine.Object;
namespace MVC
{
    public class UnityService : IUnityService, IService
    {
       public TViewPresenter InstantiateView<TViewPresenter>(GameObject prefab, Transform parent) where TViewPresenter : IBaseViewPresenter
        {
            var instantiated = Object.Instantiate(prefab, parent);
            return instantiated.GetComponent<TViewPresenter>();
        }
    }
}
