/*
 * Checks that text assigned to TextMeshProUGUI, TextMeshPro and UnityEngine.UI.Text components is
 * switched between English and Chinese labels according to Host.Language. Every test sets that
 * value first because it is shared static state. Auto mode reads the active locale of
 * LocalizationManager.instance and falls back to CultureInfo.CurrentUICulture, and both of these
 * are restored afterwards. Pairs added through ConfigLabels.AddPair join the known labels, and
 * components that already show a label are translated again when the language changes, for the
 * newest 512 only.
 */
using System.Globalization;
using TMPro;
using Xunit;

namespace PingDisplay.Tests
{
    /// <summary>
    /// The jobs of the started plug-in, through the stand-in text components.
    /// </summary>
    public class ConfigLabelsTests
    {
        /// <summary>
        /// Sets the text of a new component and returns what the component then holds.
        /// </summary>
        private static string Shown(string text)
        {
            var label = new TextMeshProUGUI();
            // The value read back is whatever the setter stored, so a known label comes back
            // translated instead of as assigned.
            label.text = text;
            return label.text;
        }

        [Fact]
        public void KnownLabelsShowChineseThroughEverySetterWhileChinese()
        {
            Host.Language.Value = Plugin.LanguageMode.Chinese;
            Assert.Equal("最大延迟", Shown("Max Ping"));
            var uiText = new UnityEngine.UI.Text();
            // Spellings with and without spaces map to one translation: "ShowMsSuffix" here and
            // "Show Ms Suffix" below both give 显示ms后缀.
            uiText.text = "ShowMsSuffix";
            Assert.Equal("显示ms后缀", uiText.text);
            var meshText = new TextMeshPro();
            meshText.SetText("Show Ms Suffix");
            Assert.Equal("显示ms后缀", meshText.text);

            // Text with no known pair, including the empty string, is kept unchanged.
            Assert.Equal("Hello", Shown("Hello"));
            Assert.Equal("", Shown(""));

            Host.Language.Value = Plugin.LanguageMode.English;
            Assert.Equal("Max Ping", Shown("Max Ping"));
        }

        [Fact]
        public void LabelsOnScreenFollowTheLanguageSetting()
        {
            Host.Language.Value = Plugin.LanguageMode.Chinese;
            var label = new TextMeshProUGUI();
            label.text = "Corner";
            Assert.Equal("显示位置", label.text);

            // Changing the setting rewrites a component set earlier, without assigning its text
            // again.
            Host.Language.Value = Plugin.LanguageMode.English;
            Assert.Equal("Corner", label.text);
            Host.Language.Value = Plugin.LanguageMode.Chinese;
            Assert.Equal("显示位置", label.text);
        }

        [Fact]
        public void AutoFollowsTheGameLocaleElseTheSystemLanguage()
        {
            Host.Language.Value = Plugin.LanguageMode.Auto;
            CultureInfo culture = CultureInfo.CurrentUICulture;
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("en-US");
                // The game locale wins over the system culture: zh-TW gives Chinese while the UI
                // culture is en-US, and en gives English while it is zh-CN.
                LocalizationManager.instance = new LocalizationManager { ActiveLocale = new Locale("zh-TW") };
                Assert.Equal("显示位置", Shown("Corner"));

                CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
                LocalizationManager.instance.ActiveLocale = new Locale("en");
                Assert.Equal("Corner", Shown("Corner"));

                // With no LocalizationManager instance, the system UI culture decides.
                LocalizationManager.instance = null;
                Assert.Equal("显示位置", Shown("Corner"));
                CultureInfo.CurrentUICulture = new CultureInfo("en-US");
                Assert.Equal("Corner", Shown("Corner"));
            }
            finally
            {
                // Resetting this global state here keeps these settings from reaching other tests.
                LocalizationManager.instance = null;
                CultureInfo.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void AddedPairsTranslateAsTheyWereAdded()
        {
            // With the third argument true, the Chinese text maps back to English in English mode.
            // With false, "单向" stays as it is.
            ConfigLabels.AddPair("Ping Test", "延迟测试", true);
            ConfigLabels.AddPair("One Way", "单向", false);
            ConfigLabels.AddPair("Stats", "统计数据", false);
            // Pairs whose translation is identical or empty leave the existing mapping of "Colors"
            // to 颜色 in place, as the last assertion checks.
            ConfigLabels.AddPair("Colors", "Colors", true);
            ConfigLabels.AddPair("Colors", "", true);

            Host.Language.Value = Plugin.LanguageMode.English;
            Assert.Equal("Ping Test", Shown("延迟测试"));
            Assert.Equal("单向", Shown("单向"));

            Host.Language.Value = Plugin.LanguageMode.Chinese;
            Assert.Equal("统计数据", Shown("Stats"));
            Assert.Equal("颜色", Shown("Colors"));
        }

        [Fact]
        public void OnlyTheNewest512LabelsAreReapplied()
        {
            Host.Language.Value = Plugin.LanguageMode.Chinese;
            // This is the first of 513 labels, so it falls outside the newest 512. After the
            // switch it keeps 显示, while newer[511] becomes English.
            var oldest = new TextMeshProUGUI();
            oldest.text = "Display";
            var newer = new TextMeshProUGUI[512];
            for (int i = 0; i < newer.Length; i++)
            {
                newer[i] = new TextMeshProUGUI();
                newer[i].text = "Display";
            }

            Host.Language.Value = Plugin.LanguageMode.English;
            Assert.Equal("显示", oldest.text);
            Assert.Equal("Display", newer[511].text);
        }
    }
}
