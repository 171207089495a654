/*
 * Extends Installer so that installing also spawns Prefab under this transform, copies this
 * object's layer to it, stretches its RectTransform to the parent, zeroes its z position and
 * rotation, and then hands it to AfterInstall. The prefab root must have a RectTransform, or the
 * cast throws an InvalidCastException.
 */
using UnityEngine;

namespace MVC
{
    public abstract class PrefabInstaller<T> : Installer<T> where T : class
    {
        [SerializeField] private GameObject Prefab = null;

        protected override void Install()
        {
            if (_installed)
            {
                return;
            }
            // _installed is set before spawning, so if AfterInstall calls GetController no second
            // prefab is created.
            base.Install();

            var go = Instantiate(Prefab, Vector3.zero, Quaternion.identity, transform);
            go.layer = gameObject.layer;
            var rect = (RectTransform)go.transform;
            rect.xExpandToParent();
            rect.localPosition = new Vector3(rect.localPosition.x, rect.localPosition.y, 0.0f);
            rect.localRotation = Quaternion.identity;

            AfterInstall(go);
        }

        protected abstract void AfterInstall(GameObject go);
    }
}
