namespace TALROVEX
{
	/// <summary>
	/// Callers must be able to unblock getData through cancelGetData from another thread, since
	/// getData blocks while servers respond.
	/// </summary>
	public interface WeatherProvider
	{
		/// <summary>
		/// Gets the already loaded data.
		/// Blocking request. Works fast, no server requests are made.
		/// </summary>
		/// <returns>The unprocessed weather data or null if no data loaded yet.</returns>
		/// <param name="query">Query.</param>
		string getExistData(WeatherQueryParams query);
		
		/// <summary>
		/// Gets the weather data. May return cached data, or subscribe for new data.
		/// Blocking request. Works long, async requests to servers are made.
		/// </summary>
		/// <returns>The data or null if error.</returns>
		/// <param name="query">Query.</param>
		string getData(WeatherQueryParams query);

		/// <summary>
		/// Parses the above data into BasicWeatherData.
		/// </summary>
		/// <returns>The data.</returns>
		/// <param name="location">Location.</param>
		/// <param name="resultString">Result string.</param>
		BasicWeatherData parseData(LocationInfo location,string resultString);
		
		/// <summary>
		/// Cancels the get data request. Parallel Threads should stop as soon as possible.
		/// Unlocks all threads locked on getExistData(), getData() parseData() methods.
		/// </summary>
		void cancelGetData();
	}
}
