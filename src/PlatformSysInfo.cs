using UnityEngine;

/// <summary>
/// Facts of the build that the platform tells: its configuration and its bundle identifier
/// (none on a desktop build, where no native package is around the player).
/// </summary>
public static class PlatformSysInfo
{
    public static string GetBuildConfiguration()
    {
        return Debug.isDebugBuild ? "Debug" : "Release";
    }

    public static char GetBuildConfCode()
    {
        return GetBuildConfiguration()[0];
    }

    public static string GetBundleIdentifier()
    {
        return string.Empty;
    }
}
