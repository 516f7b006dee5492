using System;
using System.Reflection;
using BepInEx.Configuration;
using PingDisplay;
using TMPro;

namespace Example
{
    /// <summary>
    /// Does the host's part: the game's locale, the mod loader starting the plug-in, and a config
    /// manager that shows labels and switches the Language setting.
    ///
    /// Usage: dotnet run --project example -- [--locale CODE] LABEL...
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // Without --locale the game has no LocalizationManager instance.
            int first = 0;
            if (args.Length >= 2 && args[0] == "--locale")
            {
                LocalizationManager.instance = new LocalizationManager { ActiveLocale = new Locale(args[1]) };
                first = 2;
            }

            // The mod loader creates the plug-in, and Unity calls its private Awake.
            var plugin = new Plugin();
            typeof(Plugin).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);

            var components = new TextMeshProUGUI[args.Length - first];
            for (int i = 0; i < components.Length; i++)
            {
                components[i] = new TextMeshProUGUI();
                components[i].text = args[first + i];
            }
            Print("Language Auto, as set", args, first, components);

            // Binding the same section and key again returns the entry the plug-in holds.
            ConfigEntry<Plugin.LanguageMode> language = plugin.Config.Bind("General", "Language",
                Plugin.LanguageMode.Auto, "");
            foreach (Plugin.LanguageMode mode in new[] { Plugin.LanguageMode.Chinese, Plugin.LanguageMode.English, Plugin.LanguageMode.Auto })
            {
                language.Value = mode;
                Print("Language " + mode, args, first, components);
            }
        }

        private static void Print(string heading, string[] args, int first, TextMeshProUGUI[] components)
        {
            Console.WriteLine("-- " + heading);
            for (int i = 0; i < components.Length; i++)
            {
                Console.WriteLine(args[first + i] + " -> " + components[i].text);
            }
        }
    }
}
