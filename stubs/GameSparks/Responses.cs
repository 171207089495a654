// Stand-in for the GameSparks.Api.Responses classes the game reads (GameSparks client SDK): typed
// views over the JSON the server answered.
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public partial class LogEventResponse : GSTypedResponse
    {
        public LogEventResponse(GSData data)
            : base(data)
        {
        }

        public GSData ScriptData
        {
            get { return response.GetGSData("scriptData"); }
        }
    }

    public partial class AuthenticationResponse : GSTypedResponse
    {
        public AuthenticationResponse(GSData data)
            : base(data)
        {
        }

        public string AuthToken
        {
            get { return response.GetString("authToken"); }
        }

        public string DisplayName
        {
            get { return response.GetString("displayName"); }
        }

        public bool? NewPlayer
        {
            get { return response.GetBoolean("newPlayer"); }
        }

        public string UserId
        {
            get { return response.GetString("userId"); }
        }
    }

    public partial class RegistrationResponse : GSTypedResponse
    {
        public RegistrationResponse(GSData data)
            : base(data)
        {
        }

        public string AuthToken
        {
            get { return response.GetString("authToken"); }
        }

        public string DisplayName
        {
            get { return response.GetString("displayName"); }
        }

        public string UserId
        {
            get { return response.GetString("userId"); }
        }
    }

    public partial class AccountDetailsResponse : GSTypedResponse
    {
        public AccountDetailsResponse(GSData data)
            : base(data)
        {
        }

        public string DisplayName
        {
            get { return response.GetString("displayName"); }
        }

        public string UserId
        {
            get { return response.GetString("userId"); }
        }
    }

    public partial class UploadUrlResponse : GSTypedResponse
    {
        public UploadUrlResponse(GSData data)
            : base(data)
        {
        }

        public string Url
        {
            get { return response.GetString("url"); }
        }
    }

    public partial class UploadedResponse : GSTypedResponse
    {
        public UploadedResponse(GSData data)
            : base(data)
        {
        }

        public long? Size
        {
            get { return response.GetLong("size"); }
        }

        public string Url
        {
            get { return response.GetString("url"); }
        }
    }

    public partial class BuyVirtualGoodResponse : GSTypedResponse
    {
        public BuyVirtualGoodResponse(GSData data)
            : base(data)
        {
        }

        public long? Currency2Added
        {
            get { return response.GetLong("currency2Added"); }
        }
    }
}
