// Stand-in for the GameSparks.Api.Requests classes the game sends (GameSparks client SDK): fluent
// setters fill the request data; Send comes from GSTypedRequest.
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    public partial class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest()
            : base(".LogEventRequest", data => new LogEventResponse(data))
        {
        }

        public LogEventRequest SetEventKey(string eventKey)
        {
            request.AddString("eventKey", eventKey);
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, string value)
        {
            request.AddString(key, value);
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, long value)
        {
            request.AddNumber(key, value);
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, GSData value)
        {
            request.AddObject(key, value);
            return this;
        }
    }

    public partial class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        // The SDK fills in the device's id and OS itself.
        public DeviceAuthenticationRequest()
            : base(".DeviceAuthenticationRequest", data => new AuthenticationResponse(data))
        {
            request.AddString("deviceId", GS.Instance.DeviceId);
            // Unlike the GameSparks SDK, which sends the OS of the platform it is running on, this
            // stub always sends ANDROID as deviceOS, whatever the platform.
            request.AddString("deviceOS", "ANDROID");
        }

        public DeviceAuthenticationRequest SetDisplayName(string displayName)
        {
            request.AddString("displayName", displayName);
            return this;
        }

        internal override void OnResponse(AuthenticationResponse response)
        {
            if (!response.HasErrors)
            {
                GS.Instance.SetSession(response.AuthToken, response.UserId);
            }
        }
    }

    public partial class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
    {
        public AuthenticationRequest()
            : base(".AuthenticationRequest", data => new AuthenticationResponse(data))
        {
        }

        public AuthenticationRequest SetUserName(string userName)
        {
            request.AddString("userName", userName);
            return this;
        }

        public AuthenticationRequest SetPassword(string password)
        {
            request.AddString("password", password);
            return this;
        }

        internal override void OnResponse(AuthenticationResponse response)
        {
            if (!response.HasErrors)
            {
                GS.Instance.SetSession(response.AuthToken, response.UserId);
            }
        }
    }

    public partial class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
    {
        public RegistrationRequest()
            : base(".RegistrationRequest", data => new RegistrationResponse(data))
        {
        }

        public RegistrationRequest SetDisplayName(string displayName)
        {
            request.AddString("displayName", displayName);
            return this;
        }

        public RegistrationRequest SetUserName(string userName)
        {
            request.AddString("userName", userName);
            return this;
        }

        public RegistrationRequest SetPassword(string password)
        {
            request.AddString("password", password);
            return this;
        }

        internal override void OnResponse(RegistrationResponse response)
        {
            if (!response.HasErrors)
            {
                GS.Instance.SetSession(response.AuthToken, response.UserId);
            }
        }
    }

    public partial class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
    {
        public AccountDetailsRequest()
            : base(".AccountDetailsRequest", data => new AccountDetailsResponse(data))
        {
        }
    }

    public partial class GetUploadUrlRequest : GSTypedRequest<GetUploadUrlRequest, UploadUrlResponse>
    {
        public GetUploadUrlRequest()
            : base(".GetUploadUrlRequest", data => new UploadUrlResponse(data))
        {
        }

        public GetUploadUrlRequest SetUploadData(GSData uploadData)
        {
            request.AddObject("uploadData", uploadData);
            return this;
        }
    }

    public partial class GetUploadedRequest : GSTypedRequest<GetUploadedRequest, UploadedResponse>
    {
        public GetUploadedRequest()
            : base(".GetUploadedRequest", data => new UploadedResponse(data))
        {
        }

        public GetUploadedRequest SetUploadId(string uploadId)
        {
            request.AddString("uploadId", uploadId);
            return this;
        }
    }

    public partial class GooglePlayBuyGoodsRequest : GSTypedRequest<GooglePlayBuyGoodsRequest, BuyVirtualGoodResponse>
    {
        public GooglePlayBuyGoodsRequest()
            : base(".GooglePlayBuyGoodsRequest", data => new BuyVirtualGoodResponse(data))
        {
        }

        public GooglePlayBuyGoodsRequest SetSignedData(string signedData)
        {
            request.AddString("signedData", signedData);
            return this;
        }

        public GooglePlayBuyGoodsRequest SetSignature(string signature)
        {
            request.AddString("signature", signature);
            return this;
        }
    }
}
