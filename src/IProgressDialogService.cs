/// <summary>
/// Opens and closes a progress dialog and toggles its no-wifi notice.
/// </summary>
public interface IProgressDialogService : IService
{
    void Open();
    void Close();
    void ShowNoWifi(bool shouldShow);
}
