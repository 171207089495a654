// Stand-in for GameSparks.Core.GSTypedRequest / GSTypedResponse (GameSparks client SDK): a request is
// a GSRequestData with its "@class", sent through GS.Instance; its callback gets the typed response
// (success or error) on a later frame. Responses read their fields from the JSON the server answered.
using System.Collections.Generic;

namespace GameSparks.Core
{
    public abstract partial class GSTypedRequest<TRequest, TResponse>
        where TRequest : GSTypedRequest<TRequest, TResponse>
        where TResponse : GSTypedResponse
    {
        protected readonly GSRequestData request = new GSRequestData();
        private readonly Func<GSData, TResponse> _build;

        protected GSTypedRequest(string requestClass, Func<GSData, TResponse> build)
        {
            request.AddString("@class", requestClass);
            _build = build;
        }

        public void Send(Action<TResponse> callback)
        {
            GS.Instance.Send(request, data =>
            {
                TResponse response = _build(data);
                OnResponse(response);
                if (callback != null)
                {
                    callback(response);
                }
            });
        }

        // What the SDK itself does with a response before the caller sees it.
        internal virtual void OnResponse(TResponse response)
        {
        }
    }

    public partial class GSTypedResponse
    {
        protected readonly GSData response;

        public GSTypedResponse(GSData data)
        {
            response = data;
        }

        public GSData BaseData
        {
            get { return response; }
        }

        public bool HasErrors
        {
            get { return response.ContainsKey("error"); }
        }

        public GSData Errors
        {
            get { return response.GetGSData("error"); }
        }

        public string JSONString
        {
            get { return response.JSON; }
        }
    }
}
