/*
 * Maps a stamina tier to its theme color. It returns cyan when no settings service exists, and the
 * Type0 color for any tier not listed.
 */
using UnityEngine;

public static class StaminaTypeExtension
{
	public static Color GetTierColor(this StaminaType type)
	{
		var settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
		if(settingsService == null)
			return Color.cyan;
		var theme = settingsService.Load<ThemeSettings>();
		switch (type)
		{
		case StaminaType.Type0:
			return theme.StaminaType0Color;
		case StaminaType.Type1:
			return theme.StaminaType1Color;
		case StaminaType.Type2:
			return theme.StaminaType2Color;
		case StaminaType.Type3:
			return theme.StaminaType3Color;
		case StaminaType.Type4:
			return theme.StaminaType4Color;
		case StaminaType.Type5:
			return theme.StaminaType5Color;
		}
		return theme.StaminaType0Color;
	}
}
