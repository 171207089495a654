/*
 * Logs a player in with a username and password through an authentication request. Credentials
 * come either from the two-argument constructor, for use by the parameterless Execute, or directly
 * through Execute(username, password). Success is cleared on each send and set true only by a
 * successful reply, which also sets IsNewPlayer when the reply carries that flag.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;
using UnityEngine;

    public class UserPasswordAuthRequest : BaseRequest
    {
        public bool Success { get; private set; }
        public bool IsNewPlayer { get; private set; }

        private readonly string _username;
        private readonly string _password;

        /// <summary>
        /// With this constructor the stored credentials stay null, so the parameterless Execute
        /// passes null for both.
        /// </summary>
        public UserPasswordAuthRequest()
        {
        }

        /// <summary>
        /// Keeps the credentials for Execute().
        /// </summary>
        public UserPasswordAuthRequest(string username, string password)
        {
            _username = username;
            _password = password;
        }

        public IObservable<Unit> Execute()
        {
            return Execute(_username, _password);
        }
        
        public IObservable<Unit> Execute(string username, string password)
        {
            // Cleared before sending so a failed attempt does not leave a success from an earlier
            // call.
            Success = false;

            new AuthenticationRequest()
                .SetUserName(username)
                .SetPassword(password)
                .Send(OnResponseCallback);
             
            return GetSubject();
        }
        
        protected override void OnSuccess(GSTypedResponse response)
        {
            var authResponse = (AuthenticationResponse) response;
            Debug.LogFormat("#UserLogin# UserPasswordAuthRequest with UserID:{0} DisplayName:{1}", authResponse.UserId,authResponse.DisplayName);

            Success = true;
            
            bool? newPlayer = authResponse.NewPlayer;
            if (newPlayer != null)
            {
                // IsNewPlayer is not reset per call, so a reply without the flag leaves the value
                // from an earlier reply.
                IsNewPlayer = newPlayer.Value;
            }
        }
    }
