/*
 * Purchase contract taking coin and gem costs, a callback and source window, plus a settable
 * purchase callback.
 */
using System;

public interface IPurchaseService : IService, IInitializable
{
    Action ActionUponPurchase { get; set; }
    void PurchasePreStep(int coinsCost, int gemsCost, Action prePurchaseAction, string fromWindow);
    /// <summary>
    /// The source window defaults to a dash when not given.
    /// </summary>
    void Purchase(int coinsCost, int gemsCost, Action actionUponPurchase, string itemType, string itemGUID, string fromWindow = "-");
}
