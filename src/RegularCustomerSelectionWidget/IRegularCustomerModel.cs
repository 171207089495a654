/*
 * Model for the regular shown in the selection widget: the name, and streams for the portrait and
 * stats. It also holds the command queue with a change signal, and the task list with a check for
 * the current task. CancelCommand takes a position in Commands. Deselect and Retire act on this
 * regular.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace RegularCustomerSelectionWidget
{
    public interface IRegularCustomerModel : IDisposable
    {
        RegularCustomer RegularCustomer { get; }
        string Name { get; }
        IObservable<Sprite> Portrait { get; }
        IObservable<RegularStats> Stats { get; }
        List<ICustomerCommandModel> Commands { get; }
        IObservable<Unit> OnCommandsChanged { get; }
        void Deselect();
        void CancelCommand(int commandIndex);
        void Retire();

        List<CustomerTask> Tasks { get; }

        bool IsCurrentTask(CustomerTask task);
        IObservable<Unit> OnAnimateTaskArrow();
    }
}
