using UnityEngine;

/// <summary>
/// A parsed "major.minor.patch" version; parts that are missing or not numbers are 0.
/// </summary>
public struct AppVersion
{
    public int Major;
    public int Minor;
    public int Patch;

    public override string ToString()
    {
        return string.Format("{0}.{1}.{2}", Major, Minor, Patch);
    }
}

public static class AppVersionHelper
{
    /// <summary>
    /// The version shown in the store, e.g. "1.1.0".
    /// </summary>
    public static string GetAppVersion()
    {
        return Application.version;
    }

    /// <summary>
    /// The build number of the version: major * 10000 + minor * 100 + patch, so "1.1.0" is 10100.
    /// </summary>
    public static int GetVersionCode()
    {
        var version = ParseVersionString(GetAppVersion());
        return version.Major * 10000 + version.Minor * 100 + version.Patch;
    }

    /// <summary>
    /// The version with its build number, e.g. "1.1.0 (10100)"; saves are stamped with it.
    /// </summary>
    public static string GetFullAppVersion()
    {
        return string.Format("{0} ({1})", GetAppVersion(), GetVersionCode());
    }

    /// <summary>
    /// Reads "major.minor.patch" from a version string (a build number after it is ignored). Null
    /// or empty gives 0.0.0, the version of saves written before versions were stored.
    /// </summary>
    public static AppVersion ParseVersionString(string version)
    {
        var result = new AppVersion();
        if (string.IsNullOrEmpty(version))
        {
            return result;
        }

        var parts = version.Trim().Split(' ')[0].Split('.');
        int.TryParse(parts[0], out result.Major);
        if (parts.Length > 1)
        {
            int.TryParse(parts[1], out result.Minor);
        }
        if (parts.Length > 2)
        {
            int.TryParse(parts[2], out result.Patch);
        }

        return result;
    }
}
