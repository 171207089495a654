/*
 * Holds the user-facing text for each in-app purchase failure, one string per case. The tooltips
 * describe when each case applies. No string has a default in code, so each one must be filled in
 * the asset.
 */
using UnityEngine;
using GymWorld;

[CreateAssetMenu(menuName = "Settings/ErrorMessages")]
public class ErrorMessagesSettings : GymWorld.Settings
{
    [Header("IAP")]
    [Tooltip("The system purchasing feature is unavailable.")]
    public string PurchasingUnavailable;
    [Tooltip("A purchase was already in progress when a new purchase was requested.")]
    public string ExistingPurchasePending;
    [Tooltip("The product is not available to purchase on the store.")]
    public string ProductUnavailable;
    [Tooltip("Signature validation of the purchase's receipt failed.")]
    public string SignatureInvalid;
    [Tooltip("The user opted to cancel rather than proceed with the purchase.")]
    public string UserCancelled;
    [Tooltip("There was a problem with the payment.")]
    public string PaymentDeclined;
    [Tooltip("A duplicate transaction error when the transaction has already been completed successfully.")]
    public string DuplicateTransaction;
}
