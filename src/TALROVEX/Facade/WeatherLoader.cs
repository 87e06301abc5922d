/*
 * Loads weather for one location and parses it into BasicWeatherData. getLoaderObject picks the
 * demo loader for the location id "demo"; otherwise it builds a Java loader given the provider and
 * the location as a one-element JSON list. BasicLoader then polls the loader and calls
 * load_data_from_loader once results arrive, after which getResults returns the parsed data.
 */
using System;
using UnityEngine;
using Jni = UnityEngine;
using TALROVEX.WWO;


namespace TALROVEX.Facade
{
    public class WeatherLoader : TALROVEX.Facade.Private.BasicLoader
    {
        private BasicWeatherData _Data;

        public WeatherLoader(Providers.tproviders providerId, LocationInfo location, bool allowToUseExistData)
            : base(getLoaderObject(providerId, location), allowToUseExistData)
        {
        }

        public static TALROVEX.Facade.Private.ILoaderObject getLoaderObject(Providers.tproviders providerId, LocationInfo location)
        {
            // location must not be null, since its id is read first.
            if(location.LocationId.Equals("demo"))
            return new TALROVEX.Facade.Private.LoaderObjectDemo(location, ((TextAsset)Resources.Load("Demo/demo_weather", typeof(TextAsset))).text,
                            providerId);

            using (Jni.AndroidJavaClass currentActivityClass = new Jni.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (Jni.AndroidJavaObject currentActivityObject = currentActivityClass.GetStatic<Jni.AndroidJavaObject>("currentActivity"))
            {
                // The using blocks dispose only the Unity wrappers; the Java loader is kept by
                // LoaderObjectBasic.
                return new TALROVEX.Facade.Private.LoaderObjectBasic
                            (  new Jni.AndroidJavaObject("com.jalnovex.weather3d.WeatherLoader", new object[]{currentActivityObject, (int)providerId, TALROVEX.Data.JsonLL.saveToString(new LocationInfo[]{location})}) );
            }
        }
        
        protected override tstatus load_data_from_loader(string results)
        {
            try
            {
                Kernel.LogInfo("load_data_from_loader.11");
                if (results != null)
                {
                    Kernel.LogInfo("load_data_from_loader.12:" + results);
                    _Data = TALROVEX.Data.JsonRW.parseString(results);
                    if (_Data != null)
                    {
                        Kernel.LogInfo("load_data_from_loader.13" );
                        return tstatus.OK;
                    }
                    
                    // When the reply is not weather data, an error text extracted from it is
                    // stored through set_last_error. From then on every Status read returns FAIL
                    // and ResultErrorMessage returns that text.
                    String msg = Data.JsonRW.tryToExtractError(results);
                    if(msg != null)
                        set_last_error(msg);
                    
                    return tstatus.FAIL;
                }
                Kernel.LogInfo("load_data_from_loader.14" );
                return tstatus.FAIL;
            }
            catch (System.Exception e)
            {
                Kernel.LogError("Parsing error:", e);
            }
            Kernel.LogInfo("load_data_from_loader.15" );
            return tstatus.FAIL;
        }

        public BasicWeatherData getResults()
        {
            return _Data;
        }
    }
}
