// Stand-in for UnityEngine.MonoBehaviour (Unity engine): lifecycle state the frame loop reads
// (Awake/OnEnable/Start done) and Unity coroutines (StartCoroutine/StopCoroutine).
using System.Collections;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _onEnabled;
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (_destroyed || !_gameObject.activeInHierarchy || _gameObject._scene == null)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return CoroutineRunner.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine._owner == this) CoroutineRunner.Stop(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            CoroutineRunner.Stop(this, routine);
        }

        public void StopAllCoroutines()
        {
            CoroutineRunner.StopAll(this);
        }
    }
}
