/*
 * Logs in anonymously by device and gives the new account a Guest display name built from
 * TimeUtil's random date value. Sets Success once the server accepts the login.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UniRx;
using UnityEngine;

public class DeviceAuthRequest : BaseRequest
{
    public bool Success { get; private set; }

    public DeviceAuthRequest()
    {
    }

    public IObservable<Unit> Execute()
    {
        var request = new DeviceAuthenticationRequest();
        var displayName = "Guest" + TimeUtil.GenRandomDateForDisplayName().ToString();
        request.SetDisplayName(displayName);
        request.Send(OnResponseCallback);
        return GetSubject();
    }

    protected override void OnSuccess(GameSparks.Core.GSTypedResponse response)
    {
        var newResponse = (AuthenticationResponse)response;
        Debug.LogFormat("#UserLogin# DeviceAuth with UserID:{0} DisplayName:{1}", newResponse.UserId, newResponse.DisplayName);
        // Once set, Success stays true for the rest of this instance's life.
        Success = true;
    }
}
