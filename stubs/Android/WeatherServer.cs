// Stand-in for the weather server (World Weather Online premium API): a deterministic forecast computed from latitude, longitude and date.
using System;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;

namespace Servers
{
    public static class WeatherServer
    {
        public const int Days = 4;
        public const int HoursPerDay = 8;

        private static readonly string[] Points16 = new string[]
        {
            "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW"
        };

        private class Hour
        {
            public int TempC;
            public int Cloud;
            public int Code;
            public string Desc;
            public double PrecipMM;
            public int RainChance;
            public int WindKmph;
            public int WindDir;
            public int Humidity;
            public int Pressure;
            public int Visibility;
            public bool Fog;
        }

        /// <summary>
        /// WWO premium JSON ({"data":{"current_condition","weather","request"}}) for the place: four days from
        /// today at the place (utcNow plus utcOffset hours), eight three-hourly entries a day, astronomy,
        /// current conditions. The same place and date give the same forecast.
        /// </summary>
        public static string Forecast(double latitude, double longitude, double utcOffset, DateTime utcNow)
        {
            DateTime localNow = utcNow.AddHours(utcOffset);
            DateTime today = localNow.Date;
            var hours = new Hour[Days, HoursPerDay];
            var weather = new List<object>();
            for (int d = 0; d < Days; d++)
            {
                DateTime date = today.AddDays(d);
                var hourly = new List<object>();
                int max = int.MinValue;
                int min = int.MaxValue;
                for (int s = 0; s < HoursPerDay; s++)
                {
                    Hour h = Compute(latitude, longitude, date, s);
                    hours[d, s] = h;
                    max = Math.Max(max, h.TempC);
                    min = Math.Min(min, h.TempC);
                    hourly.Add(HourJson(h, s * 300));
                }
                var day = new Dictionary<string, object>();
                day.Add("date", date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                day.Add("astronomy", new List<object> { Astronomy(latitude, longitude, utcOffset, date) });
                day.Add("maxtempC", S(max));
                day.Add("maxtempF", S(Fahrenheit(max)));
                day.Add("mintempC", S(min));
                day.Add("mintempF", S(Fahrenheit(min)));
                day.Add("hourly", hourly);
                weather.Add(day);
            }

            double localHour = localNow.TimeOfDay.TotalHours;
            int slot = Math.Min(HoursPerDay - 1, (int)(localHour / 3));
            // Current conditions are the forecast slot covering the local hour, with the
            // temperature interpolated toward the next slot, rather than a live observation as the
            // real service gives.
            Hour now = hours[0, slot];
            int nextTemp = slot + 1 < HoursPerDay ? hours[0, slot + 1].TempC : hours[1, 0].TempC;
            int tempNow = (int)Math.Round(now.TempC + (nextTemp - now.TempC) * (localHour - slot * 3) / 3);
            var current = new Dictionary<string, object>();
            current.Add("observation_time", utcNow.ToString("hh:mm tt", CultureInfo.InvariantCulture));
            current.Add("temp_C", S(tempNow));
            current.Add("temp_F", S(Fahrenheit(tempNow)));
            current.Add("weatherCode", S(now.Code));
            current.Add("weatherIconUrl", Value(IconUrl(now.Code)));
            current.Add("weatherDesc", Value(now.Desc));
            current.Add("windspeedMiles", S(Miles(now.WindKmph)));
            current.Add("windspeedKmph", S(now.WindKmph));
            current.Add("winddirDegree", S(now.WindDir));
            current.Add("winddir16Point", Point16(now.WindDir));
            current.Add("precipMM", now.PrecipMM.ToString("0.0", CultureInfo.InvariantCulture));
            current.Add("humidity", S(now.Humidity));
            current.Add("visibility", S(now.Visibility));
            current.Add("pressure", S(now.Pressure));
            current.Add("cloudcover", S(now.Cloud));

            var request = new Dictionary<string, object>();
            request.Add("type", "LatLon");
            request.Add("query", "Lat " + latitude.ToString("0.00", CultureInfo.InvariantCulture) + " and Lon " + longitude.ToString("0.00", CultureInfo.InvariantCulture));

            var data = new Dictionary<string, object>();
            data.Add("current_condition", new List<object> { current });
            data.Add("request", new List<object> { request });
            data.Add("weather", weather);
            var root = new Dictionary<string, object>();
            root.Add("data", data);
            return Json.Serialize(root);
        }

        /// <summary>
        /// Unlike the real service, which reports measured and modelled weather, every field here
        /// comes from Noise keyed by the place in hundredths of a degree, the days since a fixed
        /// epoch and the slot, so it repeats for the same inputs but bears no relation to actual
        /// conditions at the place.
        /// </summary>
        private static Hour Compute(double latitude, double longitude, DateTime date, int slot)
        {
            int la = (int)Math.Round(latitude * 100);
            int lo = (int)Math.Round(longitude * 100);
            int day = (int)(date - new DateTime(2000, 1, 1)).TotalDays;
            int hour = slot * 3;
            var h = new Hour();

            // Climate: warmer near the equator, summer in July in the north and in January in the south.
            double absLat = Math.Abs(latitude);
            double season = Math.Cos(2 * Math.PI * (date.DayOfYear - 200) / 365.25) * (latitude >= 0 ? 1 : -1);
            double mean = 28 - 0.55 * Math.Max(0, absLat - 12) + 0.2 * absLat * season + (Noise(la, lo, day, 1) - 0.5) * 8;
            double dayCloud = Noise(la, lo, day, 2) * 100;
            double wetness = Noise(la, lo, day, 4);

            h.Cloud = Clamp((int)Math.Round(dayCloud + (Noise(la, lo, day, 100 + slot) - 0.5) * 40), 0, 100);
            double amplitude = 2 + 4 * (1 - dayCloud / 100);
            h.TempC = (int)Math.Round(mean + amplitude * Math.Cos(2 * Math.PI * (hour - 15) / 24) + (Noise(la, lo, day, 200 + slot) - 0.5) * 2);
            h.RainChance = Clamp((int)Math.Round((h.Cloud - 45) * 2.2 * wetness), 0, 100);
            h.WindKmph = Math.Max(0, (int)Math.Round(5 + Noise(la, lo, day, 8) * 30 + (Noise(la, lo, day, 300 + slot) - 0.5) * 12));
            h.WindDir = ((int)Math.Round(Noise(la, lo, day, 9) * 360 + (Noise(la, lo, day, 400 + slot) - 0.5) * 60) + 360) % 360;
            bool precipitation = h.RainChance >= 40;
            h.PrecipMM = precipitation ? Math.Round(0.2 + (h.RainChance - 40) / 15.0 * (0.5 + Noise(la, lo, day, 500 + slot)), 1) : 0;
            h.Fog = !precipitation && slot <= 2 && h.Cloud >= 40 && Noise(la, lo, day, 7) < 0.2;

            if (precipitation)
            {
                if (h.TempC <= 0)
                {
                    if (h.PrecipMM >= 3 && h.WindKmph >= 30)
                    {
                        Set(h, 230, "Blizzard");
                    }
                    else if (h.PrecipMM >= 3)
                    {
                        Set(h, 338, "Heavy snow");
                    }
                    else if (h.PrecipMM >= 1)
                    {
                        Set(h, 332, "Moderate snow");
                    }
                    else
                    {
                        Set(h, 326, "Light snow");
                    }
                }
                else if (h.TempC <= 2)
                {
                    if (h.PrecipMM >= 2)
                    {
                        Set(h, 320, "Moderate or heavy sleet");
                    }
                    else
                    {
                        Set(h, 317, "Light sleet");
                    }
                }
                else if (h.PrecipMM >= 3)
                {
                    if (h.TempC >= 15 && Noise(la, lo, day, 600 + slot) < 0.5)
                    {
                        Set(h, 389, "Moderate or heavy rain in area with thunder");
                    }
                    else
                    {
                        Set(h, 308, "Heavy rain");
                    }
                }
                else if (h.PrecipMM >= 1)
                {
                    Set(h, 302, "Moderate rain");
                }
                else
                {
                    Set(h, 296, "Light rain");
                }
            }
            else if (h.Fog)
            {
                Set(h, 248, "Fog");
            }
            else if (h.Cloud >= 85)
            {
                Set(h, 122, "Overcast");
            }
            else if (h.Cloud >= 60)
            {
                Set(h, 119, "Cloudy");
            }
            else if (h.Cloud >= 25)
            {
                Set(h, 116, "Partly cloudy");
            }
            else
            {
                Set(h, 113, hour >= 6 && hour < 18 ? "Sunny" : "Clear");
            }

            h.Humidity = Clamp((int)Math.Round(55 + h.Cloud * 0.35 + (precipitation ? 10 : 0) - (h.TempC - 15) * 0.5), 10, 100);
            h.Pressure = (int)Math.Round(1013 + (Noise(la, lo, day, 12) - 0.5) * 30 - h.Cloud * 0.08);
            h.Visibility = h.Fog ? 1 : (h.PrecipMM >= 3 ? 5 : 10);
            return h;
        }

        private static Dictionary<string, object> HourJson(Hour h, int time)
        {
            bool snow = h.Code == 230 || h.Code == 326 || h.Code == 332 || h.Code == 338;
            var j = new Dictionary<string, object>();
            j.Add("time", S(time));
            j.Add("tempC", S(h.TempC));
            j.Add("tempF", S(Fahrenheit(h.TempC)));
            j.Add("windspeedMiles", S(Miles(h.WindKmph)));
            j.Add("windspeedKmph", S(h.WindKmph));
            j.Add("winddirDegree", S(h.WindDir));
            j.Add("winddir16Point", Point16(h.WindDir));
            j.Add("weatherCode", S(h.Code));
            j.Add("weatherIconUrl", Value(IconUrl(h.Code)));
            j.Add("weatherDesc", Value(h.Desc));
            j.Add("precipMM", h.PrecipMM.ToString("0.0", CultureInfo.InvariantCulture));
            j.Add("humidity", S(h.Humidity));
            j.Add("visibility", S(h.Visibility));
            j.Add("pressure", S(h.Pressure));
            j.Add("cloudcover", S(h.Cloud));
            j.Add("chanceofrain", S(snow ? 0 : h.RainChance));
            j.Add("chanceofremdry", S(100 - h.RainChance));
            // The windy, frost, high-temperature, fog and thunder chances are fixed values chosen
            // by thresholds, not forecast probabilities as the real service reports.
            j.Add("chanceofwindy", S(h.WindKmph >= 30 ? 60 : 5));
            j.Add("chanceofovercast", S(h.Cloud));
            j.Add("chanceofsunshine", S(100 - h.Cloud));
            j.Add("chanceoffrost", S(h.TempC <= 0 ? 80 : 0));
            j.Add("chanceofhightemp", S(h.TempC >= 30 ? 70 : 0));
            j.Add("chanceoffog", S(h.Fog ? 70 : 0));
            j.Add("chanceofsnow", S(snow ? h.RainChance : 0));
            j.Add("chanceofthunder", S(h.Code == 389 ? 60 : 0));
            return j;
        }

        /// <summary>Sun and moon rise and set, local time at the place, as WWO writes them ("07:45 AM").</summary>
        private static Dictionary<string, object> Astronomy(double latitude, double longitude, double utcOffset, DateTime date)
        {
            double r = Math.PI / 180;
            double declination = 23.44 * Math.Sin(2 * Math.PI * (284 + date.DayOfYear) / 365);
            double cosH = -Math.Tan(latitude * r) * Math.Tan(declination * r);
            cosH = Math.Max(-0.995, Math.Min(0.995, cosH));
            double halfDay = Math.Acos(cosH) / r / 15;
            double noon = 12 - longitude / 15 + utcOffset;
            // Moon age in days since a known new moon; the moon crosses the meridian about 50 minutes later each day.
            double age = ((date.AddHours(12) - new DateTime(2000, 1, 6, 18, 14, 0)).TotalDays % 29.530588 + 29.530588) % 29.530588;
            double moonTransit = noon + age / 29.530588 * 24;
            var a = new Dictionary<string, object>();
            a.Add("sunrise", Clock(noon - halfDay));
            a.Add("sunset", Clock(noon + halfDay));
            // Moonrise and moonset sit a fixed 6.2 hours either side of an estimated transit,
            // whatever the latitude, whereas the real service gives the computed times for the
            // place.
            a.Add("moonrise", Clock(moonTransit - 6.2));
            a.Add("moonset", Clock(moonTransit + 6.2));
            return a;
        }

        private static string Clock(double hours)
        {
            int minutes = (((int)Math.Round(hours * 60)) % 1440 + 1440) % 1440;
            return new DateTime(2000, 1, 1).AddMinutes(minutes).ToString("hh:mm tt", CultureInfo.InvariantCulture);
        }

        private static void Set(Hour h, int code, string desc)
        {
            h.Code = code;
            h.Desc = desc;
        }

        private static List<object> Value(string value)
        {
            var v = new Dictionary<string, object>();
            v.Add("value", value);
            return new List<object> { v };
        }

        private static string IconUrl(int code)
        {
            // The host is under the reserved .invalid top-level domain, which never resolves, so
            // fetching this icon fails, unlike the icon links the real service returns.
            return "http://weather-server.invalid/images/wsymbol_" + code + ".png";
        }

        private static string Point16(int degrees)
        {
            return Points16[(int)Math.Round(degrees / 22.5) % 16];
        }

        private static int Fahrenheit(int celsius)
        {
            return (int)Math.Round(celsius * 9 / 5.0 + 32);
        }

        private static int Miles(int kmph)
        {
            return (int)Math.Round(kmph / 1.609344);
        }

        private static int Clamp(int v, int min, int max)
        {
            return Math.Max(min, Math.Min(max, v));
        }

        private static string S(int v)
        {
            return v.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>A repeatable number in [0, 1) for the keys.</summary>
        private static double Noise(int a, int b, int c, int d)
        {
            unchecked
            {
                uint h = 2166136261;
                h = (h ^ (uint)a) * 16777619;
                h = (h ^ (uint)b) * 16777619;
                h = (h ^ (uint)c) * 16777619;
                h = (h ^ (uint)d) * 16777619;
                h ^= h >> 16;
                h *= 0x7feb352d;
                h ^= h >> 15;
                h *= 0x846ca68b;
                h ^= h >> 16;
                return h / 4294967296.0;
            }
        }
    }
}
