using System;
using GameSparks;
using GameSparks.Core;
using NUnit.Framework;
using UniRx;
using UnityEngine;

/// <summary>
/// The game's request classes against the backend stand-in, ticked the way the game's own
/// bootstrappers tick the services.
/// </summary>
public class BackendRequestTests
{
    private Cloud.ICloudLoadSaveService _cloud;

    [SetUp]
    public void SetUp()
    {
        Engine.Reset();
        Singleton<ServiceLocator>.Instance.DestroyServices();
        Application.persistentDataPath = GameHarness.NewDataPath();
        GameSparksServer.Reset();
        new GameObject("Startup").AddComponent<StartupBootstrapper>();
        _cloud = Singleton<ServiceLocator>.Instance.GetService<Cloud.ICloudLoadSaveService>();
    }

    [TearDown]
    public void TearDown()
    {
        // Brings the server back online after the timeout test took it offline.
        GameSparksServer.Online = true;
    }

    private bool Answered<T>(Func<T, IObservable<Unit>> execute) where T : Cloud.IRequest
    {
        bool answered = false;
        // The request object comes from the cloud service, so the test can read its results by
        // asking for the same type again afterwards.
        execute(_cloud.GetRequest<T>()).Subscribe(_ => answered = true);
        GameHarness.RunUntil(() =>
        {
            // Services are ticked by hand with the engine's frame times, because the request only
            // answers as the services tick.
            Singleton<ServiceLocator>.Instance.TickServices(Time.deltaTime, Time.unscaledDeltaTime);
            return answered;
        }, 60f, typeof(T).Name);
        return answered;
    }

    [Test]
    public void ANewDeviceLogsInAndItsAccountIsReadBack()
    {
        Answered<DeviceAuthRequest>(r => r.Execute());
        Assert.IsTrue(_cloud.GetRequest<DeviceAuthRequest>().Success);

        Answered<GetAccountDetailsRequest>(r => r.Execute());
        var details = _cloud.GetRequest<GetAccountDetailsRequest>();
        // The account read back must carry the same user id the platform logged in with.
        Assert.AreEqual(GS.Instance.GSPlatform.UserId, details.UserID);
        StringAssert.StartsWith("Guest", details.DisplayName);
        Assert.IsNull(details.Error);
    }

    [Test]
    public void WithoutTheBackendARequestTimesOutWithAnError()
    {
        GameSparksServer.Online = false;

        Answered<GetServerTimeRequest>(r => r.Execute());

        Assert.AreEqual("Request timed out!", _cloud.GetRequest<GetServerTimeRequest>().Error);
        // At least 30 seconds of unscaled time must have passed, so the error comes from the
        // request's wait and not from an immediate failure.
        Assert.GreaterOrEqual(Time.unscaledTime, 30f);
    }
}
