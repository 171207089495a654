// Stand-in for GameSparks.Core.GS / GSInstance / IGSPlatform (GameSparks client SDK): the connection
// to the backend (here the in-process GameSparksServer) and the player session. Requests are queued
// and answered at the start of a later frame (Engine.BeforeFrame), on the main thread, never inside
// Send. The client connects on the first frame (or on Reconnect()) while the server is online. While
// the server is offline the client is not Available and requests sent or still queued are lost (no
// answer); it reconnects by itself on the first frame the server is back, or on Reconnect().
// The session (auth token, user id) is kept in PlayerPrefs, as the SDK's Unity platform does; on
// connecting, a session the server no longer knows (server reset, user deleted) is dropped.
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace GameSparks.Core
{
    public static partial class GS
    {
        static GS()
        {
            Instance = new GSInstance();
        }

        public static GSInstance Instance { get; private set; }

        public static bool Available
        {
            get { return Instance.Available; }
        }

        public static bool Authenticated
        {
            get { return Instance.Authenticated; }
        }

        public static void Reconnect()
        {
            Instance.Reconnect();
        }
    }

    public interface IGSPlatform
    {
        string UserId { get; }
    }

    public partial class GSInstance
    {
        private readonly UnityPlatform _platform = new UnityPlatform();
        private readonly List<PendingRequest> _pending = new List<PendingRequest>();
        private bool _connected;

        internal GSInstance()
        {
            Engine.BeforeFrame += DeliverResponses;
            Engine.OnReset += OnEngineReset;
        }

        public IGSPlatform GSPlatform
        {
            get { return _platform; }
        }

        public bool Available
        {
            get { return _connected && GameSparksServer.Online; }
        }

        public bool Authenticated
        {
            get { return !string.IsNullOrEmpty(_platform.AuthToken); }
        }

        public void Reconnect()
        {
            Connect();
        }

        // The device id the SDK sends with DeviceAuthenticationRequest. A headless "device" is its
        // storage, so the id is derived from Application.persistentDataPath.
        internal string DeviceId
        {
            get
            {
                using (var sha = SHA1.Create())
                {
                    byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Path.GetFullPath(Application.persistentDataPath)));
                    return BitConverter.ToString(hash, 0, 8).Replace("-", "").ToLowerInvariant();
                }
            }
        }

        internal void Send(GSData request, Action<GSData> onResponse)
        {
            if (!GameSparksServer.Online)
            {
                return;
            }

            lock (_pending)
            {
                _pending.Add(new PendingRequest { Json = request.JSON, OnResponse = onResponse });
            }
        }

        // Called by the requests that log a player in: the SDK keeps the session it answers.
        internal void SetSession(string authToken, string userId)
        {
            _platform.AuthToken = authToken;
            _platform.UserId = userId;
        }

        private void DeliverResponses()
        {
            Connect();

            List<PendingRequest> batch;
            lock (_pending)
            {
                batch = new List<PendingRequest>(_pending);
                _pending.Clear();
            }

            foreach (var request in batch)
            {
                if (!GameSparksServer.Online)
                {
                    return;
                }

                // Like requests on one socket: handled in order, in the session current at the time.
                string responseJson = GameSparksServer.Handle(request.Json, _platform.AuthToken);
                try
                {
                    request.OnResponse(GSData.Parse(responseJson));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // On connecting, the SDK's handshake drops a session the server no longer knows.
        private void Connect()
        {
            bool wasConnected = _connected;
            _connected = GameSparksServer.Online;
            if (_connected && !wasConnected && Authenticated && !GameSparksServer.HasSession(_platform.AuthToken))
            {
                SetSession(null, null);
            }
        }

        private void OnEngineReset()
        {
            lock (_pending)
            {
                _pending.Clear();
            }
            _connected = false;
        }

        private class PendingRequest
        {
            public string Json;
            public Action<GSData> OnResponse;
        }

        private class UnityPlatform : IGSPlatform
        {
            private const string AuthTokenKey = "gamesparks.authtoken";
            private const string UserIdKey = "gamesparks.userid";

            public string UserId
            {
                get { return PlayerPrefs.GetString(UserIdKey, null); }
                set { Store(UserIdKey, value); }
            }

            public string AuthToken
            {
                get { return PlayerPrefs.GetString(AuthTokenKey, null); }
                set { Store(AuthTokenKey, value); }
            }

            private static void Store(string key, string value)
            {
                PlayerPrefs.SetString(key, value);
                PlayerPrefs.Save();
            }
        }
    }
}
