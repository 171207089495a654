/*
 * Sends a DELETE_USER event carrying the user ID, and returns the base class's subject so callers
 * can wait for the response.
 */
namespace Internal
{
	using Cloud;
	using GameSparks.Api.Requests;
	using GameSparks.Api.Responses;
	using GameSparks.Core;
	using UniRx;

	public class InternalDeleteUserRequest : BaseRequest
	{
		public bool Success { get; private set; }

		public IObservable<Unit> Execute(string userId)
		{
			new LogEventRequest()
				.SetEventKey("DELETE_USER")
				.SetEventAttribute("USERID", userId)
				.Send(OnResponseCallback);
			return GetSubject();
		}

		protected override void OnSuccess(GSTypedResponse response)
		{
			// Only the success path sets this, so it stays false after a failure.
			Success = true;
		}
	}
}
