/*
 * Lazily creates one plugin facade, the real one on Android and a stub elsewhere, and loads
 * language texts on first creation. getExistPluginFacade returns the facade without creating it,
 * so it may be null.
 */
using UnityEngine;
using TALROVEX.Facade;
using TALROVEX.Facade.Stubs;

public class UnitySingletons : MonoBehaviour
{
	private static IPluginFacade _PluginFacade;

	public static IPluginFacade PluginFacade
	{
		get
		{
			if (_PluginFacade == null)
			{
				_PluginFacade = (Application.platform == RuntimePlatform.Android) ? ((IPluginFacade)new PluginFacade()) : ((IPluginFacade)new PluginFacadeStub());
				WeatherData.OnChangeLanguage();
			}
			return _PluginFacade;
		}
	}

	public static IPluginFacade getExistPluginFacade()
	{
		return _PluginFacade;
	}
}
