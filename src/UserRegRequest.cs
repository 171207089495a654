/*
 * Registers a new account with a display name, username and password. Success is cleared when the
 * request is sent and set only when a registration reply reaches OnSuccess, so it stays false
 * after a failure.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;
using UnityEngine;

public class UserRegRequest : BaseRequest
{
    public bool Success { get; private set; }

    public IObservable<Unit> Execute(string displayName, string username, string password)
    {
        Success = false;

        new RegistrationRequest()
            .SetDisplayName(displayName)
            .SetUserName(username)
            .SetPassword(password)
            .Send(OnResponseCallback);

        return GetSubject();
    }

    protected override void OnSuccess(GSTypedResponse response)
    {
        var authResponse = (RegistrationResponse) response;
        Debug.LogFormat("#UserLogin# UserPasswordAuthRequest success with UserID:{0} DisplayName:{1}", authResponse.UserId,
            authResponse.DisplayName);

        Success = true;
    }
}
