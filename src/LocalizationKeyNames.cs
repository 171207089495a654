using System.Collections.Generic;

/// <summary>
/// Keys of the texts the code builds itself; Localize() gives the text for a key.
/// </summary>
public static class LocalizationKeyNames
{
    public const string DefaultGymName = "DEFAULT_GYM_NAME";
    public const string GymSuffix = "GYM_SUFFIX";

    private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>()
    {
        { DefaultGymName, "MY GYM" },
        { GymSuffix, "'S GYM" },
    };

    /// <summary>
    /// The text of a key; an unknown key is returned as it is.
    /// </summary>
    public static string Localize(this string key)
    {
        string text;
        return Texts.TryGetValue(key, out text) ? text : key;
    }
}
