/*
 * Gathers location identifiers and user-visible strings in one static class. The identifier and
 * country fields are compile-time constants. The two location titles are properties that pass
 * English text through Kernel.@_ each time they are read. The three private arrays hold the
 * results of passing fixed English literals through Kernel.@_ when the static fields are
 * initialized, and no member of this class reads them back.
 */
namespace TALROVEX
{
    public static class StringConstants
    {
        /// <summary>
        /// const values are copied into each caller at compile time, so changing one means
        /// rebuilding the callers as well.
        /// </summary>
        public const string LOCATION_UNKNOWN_ID = "";
        /// <summary>
        /// The demo id and the demo country title hold the same text but are separate constants, so
        /// changing one leaves the other as it is.
        /// </summary>
        public const string LOCATION_DEMO_ID = "demo";
        /// <summary>
        /// This code is uppercase, while the demo id and title are lowercase, so a case-sensitive
        /// comparison does not treat them as equal.
        /// </summary>
        public const string LOCATION_DEMO_COUNTRY_CODE = "DEMO";
        public const string LOCATION_DEMO_COUNTRY_TITLE = "demo";

        /// <summary>
        /// Because these are properties rather than fields, they call Kernel.@_ on every read, and
        /// the returned text is not fixed once. The English literal is the argument passed on each
        /// call.
        /// </summary>
        public static string LOCATION_UNKNOWN_TITLE { get { return Kernel.@_("Navigating..."); } }
        public static string LOCATION_DEMO_TITLE { get { return Kernel.@_("Demo City"); } }

        /// <summary>
        /// Entries come in groups, in this order. First are nine action labels, such as Share
        /// Weather and Settings. Next are the full weekday names from Monday to Sunday, then their
        /// three-letter forms in the same order. Then come the month abbreviations from January to
        /// December, and last the eight compass points clockwise from N.
        /// </summary>
        private static readonly string[] __StringForTranslation = new string[] {
            Kernel.@_("Share Weather"),
            Kernel.@_("Refresh"),
            Kernel.@_("Remove"),
            Kernel.@_("Facebook"),
            Kernel.@_("Google Play"),
            Kernel.@_("Live Wallpaper"),
            Kernel.@_("Settings"),
            Kernel.@_("Feedback"),
            Kernel.@_("Send log"),
            Kernel.@_("Monday"),
            Kernel.@_("Tuesday"),
            Kernel.@_("Wednesday"),
            Kernel.@_("Thursday"),
            Kernel.@_("Friday"),
            Kernel.@_("Saturday"),
            Kernel.@_("Sunday"),
            Kernel.@_("Mon"),
            Kernel.@_("Tue"),
            Kernel.@_("Wed"),
            Kernel.@_("Thu"),
            Kernel.@_("Fri"),
            Kernel.@_("Sat"),
            Kernel.@_("Sun"),
            Kernel.@_("Jan"),
            Kernel.@_("Feb"),
            Kernel.@_("Mar"),
            Kernel.@_("Apr"),
            Kernel.@_("May"),
            Kernel.@_("Jun"),
            Kernel.@_("Jul"),
            Kernel.@_("Aug"),
            Kernel.@_("Sep"),
            Kernel.@_("Oct"),
            Kernel.@_("Nov"),
            Kernel.@_("Dec"),
            Kernel.@_("N"),
            Kernel.@_("NE"),
            Kernel.@_("E"),
            Kernel.@_("SE"),
            Kernel.@_("S"),
            Kernel.@_("SW"),
            Kernel.@_("W"),
            Kernel.@_("NW")
        };

        /// <summary>
        /// These are weather condition phrases. Several appear twice, such as "snow", "mist", "sky
        /// is clear", "few clouds" and "shower rain", and each occurrence is its own Kernel.@_ call
        /// and its own array slot. Casing differs between entries, for example "Rain" and "light
        /// rain", or "Thunderstorm" and "thunderstorm", and "VOLCANIC ASH" is all uppercase. Each
        /// literal is passed exactly as written.
        /// </summary>
        private static readonly string[] OpenWeatherStringsForTranslationOnly = new string[]{
            Kernel.@_("sky is clear"),
            Kernel.@_("few clouds"),
            Kernel.@_("scattered clouds"),
            Kernel.@_("broken clouds"),
            Kernel.@_("shower rain"),
            Kernel.@_("Rain"),
            Kernel.@_("Thunderstorm"),
            Kernel.@_("snow"),
            Kernel.@_("mist"),
            Kernel.@_("thunderstorm with light rain"),
            Kernel.@_("thunderstorm with rain"),
            Kernel.@_("thunderstorm with heavy rain"),
            Kernel.@_("light thunderstorm"),
            Kernel.@_("thunderstorm"),
            Kernel.@_("heavy thunderstorm"),
            Kernel.@_("ragged thunderstorm"),
            Kernel.@_("thunderstorm with light drizzle"),
            Kernel.@_("thunderstorm with drizzle"),
            Kernel.@_("thunderstorm with heavy drizzle"),
            Kernel.@_("light intensity drizzle"),
            Kernel.@_("drizzle"),
            Kernel.@_("heavy intensity drizzle"),
            Kernel.@_("light intensity drizzle rain"),
            Kernel.@_("drizzle rain"),
            Kernel.@_("heavy intensity drizzle rain"),
            Kernel.@_("shower rain and drizzle"),
            Kernel.@_("heavy shower rain and drizzle"),
            Kernel.@_("shower drizzle"),
            Kernel.@_("light rain"),
            Kernel.@_("moderate rain"),
            Kernel.@_("heavy intensity rain"),
            Kernel.@_("very heavy rain"),
            Kernel.@_("extreme rain"),
            Kernel.@_("freezing rain"),
            Kernel.@_("light intensity shower rain"),
            Kernel.@_("shower rain"),
            Kernel.@_("heavy intensity shower rain"),
            Kernel.@_("ragged shower rain"),
            Kernel.@_("light snow"),
            Kernel.@_("snow"),
            Kernel.@_("heavy snow"),
            Kernel.@_("sleet"),
            Kernel.@_("shower sleet"),
            Kernel.@_("light rain and snow"),
            Kernel.@_("rain and snow"),
            Kernel.@_("light shower snow"),
            Kernel.@_("shower snow"),
            Kernel.@_("heavy shower snow"),
            Kernel.@_("mist"),
            Kernel.@_("smoke"),
            Kernel.@_("haze"),
            Kernel.@_("Sand/Dust Whirls"),
            Kernel.@_("Fog"),
            Kernel.@_("sand"),
            Kernel.@_("dust"),
            Kernel.@_("VOLCANIC ASH"),
            Kernel.@_("SQUALLS"),
            Kernel.@_("TORNADO"),
            Kernel.@_("sky is clear"),
            Kernel.@_("few clouds"),
            Kernel.@_("scattered clouds"),
            Kernel.@_("broken clouds"),
            Kernel.@_("overcast clouds")
        };

        /// <summary>
        /// Holds forty-eight condition phrases, running from thunder-related ones down to
        /// Clear/Sunny. Unlike the list above, none of them is repeated.
        /// </summary>
        private static readonly string[] __WWOStringsForTranslationOnly = new string[] {
                Kernel.@_("Moderate or heavy snow in area with thunder"),
                Kernel.@_("Patchy light snow in area with thunder"),
                Kernel.@_("Moderate or heavy rain in area with thunder"),
                Kernel.@_("Patchy light rain in area with thunder"),
                Kernel.@_("Moderate or heavy showers of ice pellets"),
                Kernel.@_("Light showers of ice pellets"),
                Kernel.@_("Moderate or heavy snow showers"),
                Kernel.@_("Light snow showers"),
                Kernel.@_("Moderate or heavy sleet showers"),
                Kernel.@_("Light sleet showers"),
                Kernel.@_("Torrential rain shower"),
                Kernel.@_("Moderate or heavy rain shower"),
                Kernel.@_("Light rain shower"),
                Kernel.@_("Ice pellets"),
                Kernel.@_("Heavy snow"),
                Kernel.@_("Patchy heavy snow"),
                Kernel.@_("Moderate snow"),
                Kernel.@_("Patchy moderate snow"),
                Kernel.@_("Light snow"),
                Kernel.@_("Patchy light snow"),
                Kernel.@_("Moderate or heavy sleet"),
                Kernel.@_("Light sleet"),
                Kernel.@_("Moderate or Heavy freezing rain"),
                Kernel.@_("Light freezing rain"),
                Kernel.@_("Heavy rain"),
                Kernel.@_("Heavy rain at times"),
                Kernel.@_("Moderate rain"),
                Kernel.@_("Moderate rain at times"),
                Kernel.@_("Light rain"),
                Kernel.@_("Patchy light rain"),
                Kernel.@_("Heavy freezing drizzle"),
                Kernel.@_("Freezing drizzle"),
                Kernel.@_("Light drizzle"),
                Kernel.@_("Patchy light drizzle"),
                Kernel.@_("Freezing fog"),
                Kernel.@_("Fog"),
                Kernel.@_("Blizzard"),
                Kernel.@_("Blowing snow"),
                Kernel.@_("Thundery outbreaks in nearby"),
                Kernel.@_("Patchy freezing drizzle nearby"),
                Kernel.@_("Patchy sleet nearby"),
                Kernel.@_("Patchy snow nearby"),
                Kernel.@_("Patchy rain nearby"),
                Kernel.@_("Mist"),
                Kernel.@_("Overcast"),
                Kernel.@_("Cloudy"),
                Kernel.@_("Partly Cloudy"),
                Kernel.@_("Clear/Sunny")
        };


    }
}
