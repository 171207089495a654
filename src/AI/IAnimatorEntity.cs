/*
 * Animator contract for an entity. It sets bool, trigger and int parameters by name and resets the
 * model's placement. WaitForState yields floats, the same coroutine type that IRunner.Run accepts.
 */
using System.Collections.Generic;

namespace AI
{
    public interface IAnimatorEntity : IEntity
    {
        void SetBool( string name, bool value );
        void SetTrigger( string name );
        void SetInt( string name, int value );
        void ResetModelPositionAfterAnimations( IPhysical physical );
        void ResetPositionAndRotation();
        IEnumerator<float> WaitForState( string state );
    }
}
