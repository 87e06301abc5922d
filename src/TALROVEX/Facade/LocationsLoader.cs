/*
 * Loads data for a single location through a Java-side loader and parses the returned JSON into an
 * array of LocationInfo. getLoaderObject builds the Java object, and BasicLoader starts it at
 * construction without reusing existing data. Once BasicLoader.Status sees the Java side finish,
 * it calls load_data_from_loader, and getResults then returns the parsed array.
 */
using TALROVEX.Facade;
using Jni = UnityEngine;

namespace TALROVEX.Facade
{
	public class LocationsLoader : TALROVEX.Facade.Private.BasicLoader
	{
		private LocationInfo[] _Data;
		public LocationsLoader(Providers.tproviders providerId, LocationInfo location)
						: base(getLoaderObject(providerId, location), false)
		{
		}
		
		public static TALROVEX.Facade.Private.ILoaderObject getLoaderObject(Providers.tproviders providerId, LocationInfo location)
		{
		    // The using blocks release only the Unity wrappers for the player class and the
		    // activity; the new Java loader is kept by the returned LoaderObjectBasic, which
		    // disposes it later.
		    using (Jni.AndroidJavaClass currentActivityClass = new Jni.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		    using (Jni.AndroidJavaObject currentActivityObject = currentActivityClass.GetStatic<Jni.AndroidJavaObject>("currentActivity"))
		    {
	            return new TALROVEX.Facade.Private.LoaderObjectBasic
	        				(  new Jni.AndroidJavaObject("com.jalnovex.weather3d.LocationsLoader", new object[]{currentActivityObject, (int)providerId, TALROVEX.Data.JsonLL.saveToString(new LocationInfo[]{location}), 0}) );
		    }
		}
		
		/// <summary>
		/// A null string, a parse that yields null and any thrown exception all end as FAIL; only a
		/// non-null parse returns OK.
		/// </summary>
		protected override tstatus load_data_from_loader(string dataFromLoader)
		{
		    try
		    {
		        Kernel.LogInfo("load_data_from_loader.1");
		        if (dataFromLoader != null)
		        {
		            Kernel.LogInfo("load_data_from_loader.2");
		            _Data = Data.JsonLL.loadFromString(dataFromLoader);
		            if (_Data != null)
		            {
		                Kernel.LogInfo("load_data_from_loader.3");
		                return tstatus.OK;
		            }
		        }
                Kernel.LogInfo("load_data_from_loader.4");
		        return tstatus.FAIL;
		    }
		    catch (System.Exception e)
		    {
		        Kernel.LogError("Parsing error: ", e);
		    }
            Kernel.LogInfo("load_data_from_loader.5");
		    return tstatus.FAIL;
		}

		/// <summary>
		/// Stays null until Status has reported OK for this loader and the parse succeeded.
		/// </summary>
		public LocationInfo[] getResults()
		{
		    return _Data;
		}
	}
}
