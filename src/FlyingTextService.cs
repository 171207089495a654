/*
 * Init must run before ShowFlyingText, because it loads the three settings objects the display
 * reads. Each call creates its own instance. The DOTween sequence then owns that instance's
 * lifetime and destroys it after the rise and the hang. GetIcon maps each text type to an icon
 * type.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Shows a value rising from a point of the gym: a copy of the settings' prefab shows the signed
/// value with the icon of its type, rises MoveUpDistance over MoveUpTime, hangs for HangTime and
/// is destroyed.
/// </summary>
public class FlyingTextService : IFlyingTextService, IInitializable
{
    private FlyingTextSettings _settings;
    private IconSettings _icons;
    private ThemeSettings _theme;

    public void Init()
    {
        var settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
        _settings = settingsService.Load<FlyingTextSettings>();
        _icons = settingsService.Load<IconSettings>();
        _theme = settingsService.Load<ThemeSettings>();
    }

    public void ShowFlyingText(FlyingTextOptions flyingTextOptions)
    {
        var flyingText = Object.Instantiate(_settings.FlyingTextPrefab, flyingTextOptions.WorldPos, Quaternion.identity);
        // Zero and positive values get a "+": 5 gives "+5", 0 gives "+0", -3 gives "-3" from its
        // own minus sign.
        flyingText.GetComponentInChildren<Text>().text = (flyingTextOptions.Value < 0 ? "" : "+") + flyingTextOptions.Value;
        var icon = flyingText.GetComponentInChildren<Image>();
        icon.sprite = GetIcon(flyingTextOptions.Type);
        // Same sign rule as the text, so zero uses the positive colour.
        icon.color = flyingTextOptions.Value < 0 ? _theme.NegativeIconColor : _theme.PositiveIconColor;

        // The move target is absolute: the start height plus MoveUpDistance, reached over
        // MoveUpTime.
        DOTween.Sequence()
            .Append(flyingText.transform.DOMoveY(flyingTextOptions.WorldPos.y + _settings.MoveUpDistance, _settings.MoveUpTime))
            .AppendInterval(_settings.HangTime)
            .AppendCallback(() => Object.Destroy(flyingText));
    }

    private Sprite GetIcon(FlyingTextType type)
    {
        switch (type)
        {
            case FlyingTextType.FurnitureRetention:
                return _icons.GetIcon(IconType.Retention);
            case FlyingTextType.DecorationBonus:
                return _icons.GetIcon(IconType.DecorationRadius);
            case FlyingTextType.StrengthXpGain:
                return _icons.GetIcon(IconType.Strength);
            case FlyingTextType.SpeedXpGain:
                return _icons.GetIcon(IconType.Speed);
            case FlyingTextType.BeautyXpGain:
                return _icons.GetIcon(IconType.Beauty);
            case FlyingTextType.Coins:
                return _icons.GetIcon(IconType.Coins);
            case FlyingTextType.Crowns:
                return _icons.GetIcon(IconType.Crowns);
        }
        // Any type without a case above falls back to the XP icon.
        return _icons.GetIcon(IconType.XPIcon);
    }
}
