/*
 * Drives the ServiceLocator lifecycle from a scene component. Services initialise in Start, get a
 * late-init pass one frame later, tick each frame with scaled and unscaled delta time, and are
 * notified of pause and destruction.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class Bootstrapper : MonoBehaviour {
    protected virtual void Awake() {
    }

    protected virtual void Start() {
        Singleton<ServiceLocator>.Instance.InitServices();
        Timing.RunCoroutine(LateInit());
    }

    private IEnumerator<float> LateInit() {
        yield return Timing.WaitForOneFrame;
        Singleton<ServiceLocator>.Instance.LateInitServices();
    }

    private void OnDestroy() {
        Singleton<ServiceLocator>.Instance.DestroyServices();
    }
    
    private void OnApplicationPause(bool pauseStatus) {
        Singleton<ServiceLocator>.Instance.OnAppPauseServices(pauseStatus);
    }

    private void Update() {
        Singleton<ServiceLocator>.Instance.TickServices(Time.deltaTime, Time.unscaledDeltaTime);
    }
}
