using System;

/// <summary>
/// Pays the coins a purchase lacks with gems, at GemsPopupSettings.CoinsFor1Gem coins a gem.
/// ShowPopup keeps the price and asks the player; with too few gems it offers the gem shop
/// instead. TryToPay then spends all the coins the player has and the gems for the rest.
/// </summary>
public class GemsPopupService : IGemsPopupService
{
    private GemsPopupSettings _settings;
    private ICoinsService _coinsService;
    private IGemsService _gemsService;
    private IWindowService _windowService;
    private IAnalyticsService _analytics;
    private int _requiredPrice;

    public void Init()
    {
        var services = Singleton<ServiceLocator>.Instance;
        _settings = services.GetService<ISettingsService>().Load<GemsPopupSettings>();
        _coinsService = services.GetService<ICoinsService>();
        _gemsService = services.GetService<IGemsService>();
        _windowService = services.GetService<IWindowService>();
        _analytics = services.GetService<IAnalyticsService>();
    }

    public void ShowPopup(int requiredPrice, string fromWindow, Action purchaseAction)
    {
        _requiredPrice = requiredPrice;
        _analytics.TrackGemPopup(fromWindow);

        int gemsNeeded = CoinsToGems(requiredPrice - (int)_coinsService.Coins.Value);
        var dialog = Singleton<ServiceLocator>.Instance.GetService<IConfirmationDialogBoxController>();
        if (gemsNeeded > _gemsService.Gems.Value)
        {
            dialog.ShowPopup(_settings.TitleNotEnoughHC, string.Format(_settings.ContentsNotEnoughHC, gemsNeeded),
                () => _windowService.OpenWindowAndCloseAllOthers(WindowType.GemShop));
        }
        else
        {
            dialog.ShowPopup(_settings.Title, string.Format(_settings.Contents, gemsNeeded), purchaseAction);
        }
    }

    public bool TryToPay(out int coins, out int gems)
    {
        coins = Math.Min((int)_coinsService.Coins.Value, _requiredPrice);
        gems = CoinsToGems(_requiredPrice - coins);
        // Without a price from ShowPopup, or with too few gems, nothing is paid.
        if (_requiredPrice <= 0 || gems > _gemsService.Gems.Value)
        {
            coins = 0;
            gems = 0;
            return false;
        }
        _requiredPrice = 0;
        _coinsService.Spend(coins);
        _gemsService.Spend(gems);
        return true;
    }

    public int GemsToCoins(int gems)
    {
        return gems * _settings.CoinsFor1Gem;
    }

    public int CoinsToGems(int coins)
    {
        return (int)Math.Ceiling((double)coins / _settings.CoinsFor1Gem);
    }
}
