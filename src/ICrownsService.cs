/*
 * Exposes the crown count as one reactive integer property.
 */
using UnityEngine;
using UniRx;

public interface ICrownsService : IService
{
    ReactiveProperty<int> Crowns 
    { 
        get; 
    }
}
