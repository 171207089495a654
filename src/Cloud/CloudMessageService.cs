/*
 * Routes server script messages to callbacks keyed by their ext code. Init subscribes to the
 * static ScriptMessage listener and Destroy unsubscribes. Each arriving message is logged and
 * passed to the callback registered for its code, if there is one.
 */
using GameSparks.Api.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cloud
{
    public class CloudMessageService : ICloudMessageService, IInitializable, IDestroyable
    {
        private readonly Dictionary<string, Action<ScriptMessage>> _callbacks;

        public CloudMessageService()
        {
            _callbacks = new Dictionary<string, Action<ScriptMessage>>();
        }

        public void Init()
        {
            ScriptMessage.Listener += OnScriptMessageReceived;
        }

        public void Destroy()
        {
            ScriptMessage.Listener -= OnScriptMessageReceived;
        }

        public void RegisterForMessage(string extCode, Action<ScriptMessage> callback)
        {
            // Only one callback is kept per ext code; registering a code twice throws from
            // Dictionary.Add, so the code must be unregistered first.
            _callbacks.Add(extCode, callback);
        }

        public void UnregisterForMessage(string extCode)
        {
            // Removing a code that was never registered does nothing.
            _callbacks.Remove(extCode);
        }

        private void OnScriptMessageReceived(ScriptMessage scriptMessage)
        {
            Debug.LogFormat("#CloudMessage# ExtCode {0} MessageId {1}", scriptMessage.ExtCode, scriptMessage.MessageId);
            if (_callbacks.ContainsKey(scriptMessage.ExtCode))
            {
                _callbacks[scriptMessage.ExtCode].Invoke(scriptMessage);
            }
        }
    }
}
