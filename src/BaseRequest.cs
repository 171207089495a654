/*
 * Shared base for server requests: a subclass's Execute sends its request with OnResponseCallback
 * as the callback and returns GetSubject, which arms a timeout that Tick counts down. The subject
 * emits once per answer or timeout, on success and failure alike, so callers read Error or the
 * subclass's result properties afterwards. float.MaxValue marks an idle request.
 */
using GameSparks.Core;
using UniRx;
using UnityEngine;

public class BaseRequest : Cloud.IRequest
{
    public string Error { get; protected set; }

    private float _requestTimeoutCounter;
    private BuildSettings _buildSettings;

    protected Subject<Unit> _subject;

    public BaseRequest()
    {
        // Idle marker: subtracting a frame time such as 0.016 from float.MaxValue leaves it
        // unchanged, so an idle request never times out and GetSubject's equality check still
        // holds.
        _requestTimeoutCounter = float.MaxValue;
        _buildSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<BuildSettings>();
    }

    public void Tick(float deltaTime)
    {
        _requestTimeoutCounter -= deltaTime;
        if (_requestTimeoutCounter < 0.0f)
        {
            _requestTimeoutCounter = float.MaxValue;
            Error = "Request timed out!";
            _subject.OnNext(Unit.Default);
        }
    }

    protected Subject<Unit> GetSubject()
    {
        // A request still waiting for its answer keeps its subject, so earlier callers hear it too.
        if (_requestTimeoutCounter == float.MaxValue)
        {
            _subject = new Subject<Unit>();
        }
        // Each call restarts the full timeout, even for a request that is already pending.
        _requestTimeoutCounter = _buildSettings.RequestsTimeoutTime;
        return _subject;
    }

    protected virtual void OnSuccess(GSTypedResponse response) { }
    protected virtual void OnFail(GSData error) { }

    protected void OnResponseCallback(GSTypedResponse response)
    {
        // Reset first, so Tick cannot report a timeout for a request that has already been
        // answered.
        _requestTimeoutCounter = float.MaxValue;
        if (!response.HasErrors)
        {
            Debug.LogFormat("#Requests# {0} successfully loaded.", GetType());
            OnSuccess(response);
        }
        else
        {
            Error = GetError(response.Errors);
            Debug.LogErrorFormat("#Requests# Error loading {0} -> {1}", GetType(), response.JSONString);
            OnFail(response.Errors);
        }
        _subject.OnNext(Unit.Default);
    }

    protected string GetError(GSData data)
    {
        if (data.ContainsKey("error"))
        {
            return (string)data.BaseData["error"];
        }

        return data.xToString();
    }
}
