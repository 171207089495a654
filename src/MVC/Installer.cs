/*
 * Base MonoBehaviour that creates a controller once, on Start or on the first GetController call,
 * whichever comes first. Subclasses set _controller and then call base.Install, which sets
 * _installed; a subclass that skips it is installed again on every call.
 */
using UnityEngine;

namespace MVC
{
    public abstract class Installer<T> : MonoBehaviour
    {
        protected bool _installed;
        protected T _controller;

        private void Start()
        {
            if (!_installed)
            {
                Install();
            }
        }

        protected virtual void Install()
        {
            _installed = true;
        }

        public T GetController()
        {
            if (!_installed)
            {
                Install();
            }

            return _controller;
        }
    }
}
