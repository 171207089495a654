/*
 * Data for one queued command: an icon, its tint, and a use-time text stream that depends on
 * whether the command is first.
 */
using System;
using UnityEngine;
using UniRx;

namespace RegularCustomerSelectionWidget
{
    public interface ICustomerCommandModel
    {
        IObservable<string> GetUseTime(bool isFirstCommand);
        Sprite GetIcon();
        Color GetIconColor();
    }
}
