/*
 * Registers a callback for GameSparks script messages under an extension code and removes it again
 * by that same code.
 */
using GameSparks.Api.Messages;
using System;

namespace Cloud
{
    public interface ICloudMessageService : IService
    {
        void RegisterForMessage( string extCode, Action<ScriptMessage> callback );
        void UnregisterForMessage( string extCode );
    }
}
