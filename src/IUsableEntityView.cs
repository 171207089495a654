/*
 * Usable entity view that streams the time left as floats and gives a world point for flying text.
 */
using UniRx;
using UnityEngine;

public interface IUsableEntityView
{
    IObservable<float> TimeLeft { get; }
    Vector3 GetFlyingTextPoint();
}
