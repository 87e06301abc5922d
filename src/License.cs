/// <summary>
/// Answers the PRO check by passing on the plugin facade's isPro result.
/// </summary>
public static class License {
	public static bool IsPRO () {
        return UnitySingletons.PluginFacade.isPro();
	}
}
