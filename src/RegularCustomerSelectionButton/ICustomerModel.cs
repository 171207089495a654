/*
 * Read-only customer data for the selection button: a name, a portrait stream, and an idle state
 * that can be read directly or observed.
 */
using System;
using UnityEngine;
using UniRx;

namespace RegularCustomerSelectionButton
{
    public interface ICustomerModel
    {
        string Name { get; }
        IObservable<Sprite> Portrait { get; }
        IObservable<bool> OnIdleChanged { get; }
        bool IsIdle { get; }
    }
}
