/*
 * Toggles the loading and no-wifi objects independently of each other, so both can be shown at the
 * same time.
 */
using MVC;
using UnityEngine;

public class ProgressDialogViewPresenter : BaseViewPresenter, IProgressDialogViewPresenter
{
    [SerializeField] private GameObject Loading = null;
    [SerializeField] private GameObject NoWifi = null;
    public void OpenClose(bool open)
    {
        Loading.SetActive(open);
    }

    public void ShowNoWifi(bool shouldShow)
    {
        NoWifi.SetActive(shouldShow);
    }
}
