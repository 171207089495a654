/*
 * Disposable model behind the selection button: the list of regulars, a signal when that list
 * changes, and a selection callback.
 */
using System;
using System.Collections.Generic;
using UniRx;

namespace RegularCustomerSelectionButton
{
    public interface IModel : IDisposable
    {
        List<ICustomerModel> Regulars { get; }
        IObservable<Unit> OnRegularsChanged { get; }
        void RegularSelected(ICustomerModel regular);
    }
}
