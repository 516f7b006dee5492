// Stand-in for the BepInEx mod loader's assembly, which cannot be had here. It holds only the
// members that the plug-in and its host call; settings are kept in memory, not in a file.
using System;
using System.Collections.Generic;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    /// <summary>
    /// Marks the class that the mod loader creates. The stand-in keeps none of its values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version)
        {
        }
    }

    /// <summary>
    /// Base class of the plug-ins, holding their settings.
    /// </summary>
    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        public ConfigFile Config { get; } = new ConfigFile();
    }
}

namespace BepInEx.Configuration
{
    /// <summary>
    /// A plug-in's settings, by section and key.
    /// </summary>
    public class ConfigFile
    {
        private readonly Dictionary<string, object> entries = new Dictionary<string, object>();

        /// <summary>
        /// Returns the setting's entry, made with the default value the first time that its section
        /// and key are bound.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            string name = section + "." + key;
            object entry;
            if (!entries.TryGetValue(name, out entry))
            {
                entry = new ConfigEntry<T>(defaultValue);
                entries[name] = entry;
            }
            return (ConfigEntry<T>)entry;
        }
    }

    /// <summary>
    /// One setting's value.
    /// </summary>
    public sealed class ConfigEntry<T>
    {
        private T value;

        internal ConfigEntry(T defaultValue)
        {
            value = defaultValue;
        }

        /// <summary>
        /// Raised when Value is set to a different value.
        /// </summary>
        public event EventHandler SettingChanged;

        public T Value
        {
            get
            {
                return value;
            }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    return;
                }
                this.value = value;
                SettingChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

namespace BepInEx.Logging
{
    /// <summary>
    /// Makes the log sources.
    /// </summary>
    public static class Logger
    {
        public static ManualLogSource CreateLogSource(string sourceName)
        {
            return new ManualLogSource(sourceName);
        }
    }

    /// <summary>
    /// A named log source that writes one line per message to the console.
    /// </summary>
    public class ManualLogSource
    {
        private readonly string sourceName;

        public ManualLogSource(string sourceName)
        {
            this.sourceName = sourceName;
        }

        public void LogInfo(object data)
        {
            Log("Info", data);
        }

        public void LogWarning(object data)
        {
            Log("Warning", data);
        }

        public void LogDebug(object data)
        {
            Log("Debug", data);
        }

        private void Log(string level, object data)
        {
            Console.WriteLine("[" + level + ":" + sourceName + "] " + data);
        }
    }
}
