/*
 * Displays one floating text described by a FlyingTextOptions value.
 */
using UnityEngine;

public interface IFlyingTextService : IService
{
    void ShowFlyingText(FlyingTextOptions flyingTextOptions);
}
