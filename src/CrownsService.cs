using Cloud;
using UniRx;

/// <summary>
/// The player's crowns, kept on the save; decorations add to them and ascending spends them.
/// </summary>
public class CrownsService : ICrownsService, IInitializable
{
    public ReactiveProperty<int> Crowns { get; private set; }

    public void Init()
    {
        Crowns = Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>().GetPlayerData().SaveGame.Crowns;
    }
}
