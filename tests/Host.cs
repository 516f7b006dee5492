using System.Reflection;
using BepInEx.Configuration;
using Xunit;

// Harmony's patches and the label table are process-wide, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PingDisplay.Tests
{
    /// <summary>
    /// Starts the plug-in once per test run, as the mod loader does, and holds its Language
    /// setting for the tests to switch, as a config manager does.
    /// </summary>
    internal static class Host
    {
        internal static readonly ConfigEntry<Plugin.LanguageMode> Language = Start();

        private static ConfigEntry<Plugin.LanguageMode> Start()
        {
            var plugin = new Plugin();
            typeof(Plugin).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);
            return plugin.Config.Bind("General", "Language", Plugin.LanguageMode.Auto, "");
        }
    }
}
