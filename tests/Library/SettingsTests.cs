// Settings stored through the Java plug-in (the phone's configuration store), as AppSettings and
// ApplicationSettings read and write them, and the texts of a language file.
using System;
using System.IO;
using TALROVEX;
using TALROVEX.Data;
using TALROVEX.Facade;
using Xunit;
using Phone = com.jalnovex.weather3d.PluginFacade;

namespace Tests.Library
{
    public class SettingsTests
    {
        public SettingsTests()
        {
            Lib.ResetSettings();
        }

        [Fact]
        public void UnitsFollowThePhoneUntilChosenThenTheStoredMask()
        {
            // Before any mask is stored, both units follow the phone's default.
            bool phoneMetric = UnitySingletons.PluginFacade.isDefaultUnitsIsMetric();
            Assert.Equal(phoneMetric, AppSettings.isTemperatureMetric);
            Assert.Equal(phoneMetric, AppSettings.isWindSpeedMetric);

            // AppSettings caches the mask after its first read, so the cache is cleared before a
            // stored value is set.
            Lib.ResetSettings();
            Phone.SetSetting(ConfigParams.METRIC_UNITS, "0");
            AppSettings.isWindSpeedMetric = !AppSettings.isWindSpeedMetric; // the info panel's wind tap
            // Starting from "0", all imperial, switching only wind to metric stores 4. So 4 marks
            // wind speed as metric.
            Assert.Equal("4", Phone.GetSetting(ConfigParams.METRIC_UNITS));

            Lib.ResetSettings(); // next start of the game
            // With mask 4, temperature stays imperial and wind speed is metric.
            Phone.SetSetting(ConfigParams.METRIC_UNITS, "4");
            Assert.False(AppSettings.isTemperatureMetric);
            Assert.True(AppSettings.isWindSpeedMetric);
        }

        [Fact]
        public void StoredMaskOneMeansAllMetric()
        {
            // Mask 1 makes every unit metric.
            Phone.SetSetting(ConfigParams.METRIC_UNITS, "1");
            Assert.True(AppSettings.isTemperatureMetric);
            Assert.True(AppSettings.isWindSpeedMetric);
        }

        [Fact]
        public void TutorialFlagAndStatusBarAreStoredAsOneOrZero()
        {
            // A tutorial flag that was never stored reads false.
            Assert.False(AppSettings.TutorialShown);
            AppSettings.TutorialShown = true;
            Assert.Equal("1", Phone.GetSetting(ConfigParams.TUTORIAL_SHOWN));
            Assert.True(AppSettings.TutorialShown);

            Phone.SetSetting(ConfigParams.HIDE_STATUS_BAR, "1"); // the phone's settings screen
            Assert.True(AppSettings.HideStatusbar);
            AppSettings.HideStatusbar = false;
            Assert.Equal("0", Phone.GetSetting(ConfigParams.HIDE_STATUS_BAR));
        }

        [Fact]
        public void NotificationConfigurationAndLanguageAreStored()
        {
            // Nothing is stored yet, so the getter gives null.
            Assert.Null(AppSettings.NotificationConfiguration);
            AppSettings.NotificationConfiguration = new NotificationConfiguration { HideOnClick = false };
            // The setter stores the configuration as text under NOTIFICATION_JSON, and the getter
            // parses it back.
            Assert.NotNull(Phone.GetSetting(ConfigParams.NOTIFICATION_JSON));
            Assert.False(AppSettings.NotificationConfiguration.HideOnClick);
            // Enabled was never set, yet it comes back true.
            Assert.True(AppSettings.NotificationConfiguration.Enabled);

            // The value "default" means no chosen language, so the getter gives null.
            Phone.SetSetting(ConfigParams.GLOBAL_LANGUAGE, "default");
            Assert.Null(ApplicationSettings.getLanguage());
            Phone.SetSetting(ConfigParams.GLOBAL_LANGUAGE, "ru");
            Assert.Equal("ru", ApplicationSettings.getLanguage());
        }

        [Fact]
        public void ATranslationFileEndingOnItsLastTextKeepsThatText()
        {
            // The language file is written next to the test binaries, where LoadLanguage looks for
            // "zz".
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", "zz.po.txt");
            // The last msgstr has no newline after it, which is the case this test covers.
            File.WriteAllText(file, "msgid \"Wind\"\nmsgstr \"Vind\"\n\nmsgid \"Rain\"\nmsgstr \"Regn\"");
            try
            {
                Assert.True(TextManager.LoadLanguage("zz"));
                Assert.Equal("Vind", TextManager.GetText("Wind"));
                Assert.Equal("Regn", TextManager.GetText("Rain"));
            }
            finally
            {
                // The file is removed and the language reset, so later tests see untranslated
                // texts.
                File.Delete(file);
                TextManager.LoadLanguage(null);
            }
        }
    }
}
