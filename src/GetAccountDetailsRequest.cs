/*
 * Fetches the logged-in account's details and keeps its user ID, its display name, and whether an
 * FB external ID is linked.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;

public class GetAccountDetailsRequest : BaseRequest
{
    public string UserID { get; private set; }
    public string DisplayName { get; private set; }
    public bool HasFBExternalID { get; private set; }

    public GetAccountDetailsRequest()
    {
    }

    public IObservable<Unit> Execute()
    {
        new AccountDetailsRequest()
            .Send(OnResponseCallback);
        return GetSubject();
    }

    protected override void OnSuccess(GSTypedResponse response)
    {
        var newResponse = (AccountDetailsResponse)response;

        UserID = newResponse.UserId;
        DisplayName = newResponse.DisplayName;
        // HasFBExternalID is true when the response's externalIds data has an FB key, whatever
        // that key's value.
        var externalIds = newResponse.BaseData.GetGSData("externalIds");
        HasFBExternalID = externalIds.ContainsKey("FB");
    }
}
