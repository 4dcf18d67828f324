/*
 * Loads localized strings from the game assembly's resources for the UI culture that is current
 * when this type is first used. Culture changes after that point do not affect lookups.
 */
using System.Resources;
using System.Threading;
using BRIRETO.platform1;
using System.Globalization;

/// <summary>
/// Holds the resource manager and culture for string resources that are localized on the device.
/// </summary>
static class LocalizedStrings
{
	private static ResourceManager s_ResourceManager = new ResourceManager(AppConfig.Instance.GameAssemblyName + StringResolver.LookupString(-1662088418), AppConfig.Instance.GameAssembly);
	private static CultureInfo s_Culture = Thread.CurrentThread.CurrentUICulture;

	public static CultureInfo GetCulture()
	{
		return s_Culture;
	}

	public static string GetString(string key)
	{
		// ResourceManager returns null for a key that has no entry.
		return s_ResourceManager.GetString(key, s_Culture);
	}
}
