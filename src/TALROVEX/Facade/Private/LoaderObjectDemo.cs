/*
 * Supplies fixed demo weather without any Java call. The constructor fills date and time
 * placeholders in a bundled JSON template and converts it with JsonRW.generateJSON_RW. Every
 * ILoaderObject member then reports immediate success and returns that text.
 */
using System;
using System.Collections.Generic;
using TALROVEX.Data;
using TALROVEX.Facade;
using TALROVEX.Facade.Private;
using Providers = TALROVEX.Providers;
using Jni = UnityEngine;

namespace TALROVEX.Facade.Private
{
	public class LoaderObjectDemo : ILoaderObject
	{
	   /// <summary>
	   /// Holds the converted JSON and the moment it was built, shared by all instances. It is
	   /// rebuilt only when empty or when the date has changed, so a later instance on the same day
	   /// reuses it whatever location or data it was given.
	   /// </summary>
	   private static KeyValuePair<string, DateTime>? _JsonRW;

		public LoaderObjectDemo(LocationInfo location, string data, Providers.tproviders providerId)
		{
		    Kernel.LogInfo("LoaderObjectDemo.Create");
		    if (_JsonRW == null || DateTime.Now.Date != _JsonRW.Value.Value.Date)
		    {
		        // The observation time uses a 12-hour clock with an AM/PM marker in the invariant
		        // culture; the dates are today and the next three days.
		        string[] from_to = new[]{"##TALROVEX_TIME_OBSERVATION##", DateTime.Now.ToString("hh:mm tt", System.Globalization.CultureInfo.InvariantCulture), 
		            "##TALROVEX_DATE0##", DateTime.Now.ToString("yyyy-MM-dd"),
		            "##TALROVEX_DATE1##", DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"),
		            "##TALROVEX_DATE2##", DateTime.Now.AddDays(2).ToString("yyyy-MM-dd"),
		            "##TALROVEX_DATE3##", DateTime.Now.AddDays(3).ToString("yyyy-MM-dd"),
		        };
		            string modifiedData = data;
		        // Placeholders and their values come in pairs: even index is the token, odd index
		        // is its value. Example: "##TALROVEX_DATE1##" becomes tomorrow's yyyy-MM-dd.
		        for (int i = 0; i < from_to.Length; i += 2)
		            modifiedData = modifiedData.Replace(from_to[i], from_to[i + 1]);
		        // The template is converted as PROVIDER_WWO_PREMIUM data whatever providerId was
		        // given.
		        _JsonRW = new KeyValuePair<string, DateTime>(JsonRW.generateJSON_RW(location, modifiedData, Providers.tproviders.PROVIDER_WWO_PREMIUM), DateTime.Now);
		    }
		    Kernel.LogInfo("LoaderObjectDemo.Create:" + _JsonRW);
		}

		public tstatus loadData(bool tryLoadExistData, int timeLimitMS)
		{
		    Kernel.LogInfo("LoaderObjectDemo.loadData");
		    return tstatus.OK;
		}

		public void cancelLoading()
		{
		}

		public tstatus Status
		{
            get { return tstatus.OK; }
		}

		public string getUnparsedResults()
		{
            Kernel.LogInfo("LoaderObjectDemo.getUnparsedResults");
		    // Reads the static cache, which the constructor has filled.
		    return _JsonRW.Value.Key;
		}

		public int getErrorCode()
		{
		    return 0;
		}

		public string getErrorMessage()
		{
		    return null;
		}
	}
}
