using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;

namespace PingDisplay
{
    /// <summary>
    /// The class that the mod loader creates. It binds the language setting and installs the
    /// config labels.
    /// </summary>
    [BepInPlugin("PingDisplay", "PingDisplay", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        /// <summary>
        /// The values of the Language setting. Auto follows the game's language.
        /// </summary>
        public enum LanguageMode
        {
            Auto,
            Chinese,
            English,
        }

        private static ConfigEntry<LanguageMode> language;

        /// <summary>
        /// True when the labels are shown in Chinese: Language is Chinese, or it is Auto and the
        /// game is Chinese.
        /// </summary>
        internal static bool Chinese
        {
            get
            {
                return language.Value == LanguageMode.Chinese
                    || (language.Value == LanguageMode.Auto && ConfigLabels.GameIsChinese());
            }
        }

        private void Awake()
        {
            language = Config.Bind("General", "Language", LanguageMode.Auto,
                "Language of the config labels. Auto follows the game.");
            ConfigLabels.Install(new Harmony("PingDisplay"));
            // Labels already on screen switch at once when the language changes.
            language.SettingChanged += (sender, args) => ConfigLabels.RefreshAll();
        }
    }
}
