/*
 * Shows a confirmation popup with title and content, taking a purchase action callback.
 */
using System;

public interface IConfirmationDialogBoxController : IService
{
    void ShowPopup(string title, string content, Action purchaseAction);
}
