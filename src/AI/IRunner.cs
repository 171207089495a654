/*
 * Generic coroutine runner. Run starts a float-yielding enumerator and returns a handle of type T,
 * and WaitFor takes that handle and returns a float.
 */
using System.Collections.Generic;

namespace AI
{
    public interface IRunner<T>
    {
        object Owner { get; }
        EntityContainer Container { get; }

        float DeltaTime { get; }

        T Run( IEnumerator<float> coroutine );
        float WaitFor( T handle );
    }
}
