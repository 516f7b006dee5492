/*
 * Translates config-manager labels between English and Chinese by hooking text setters with
 * Harmony prefixes, and re-applies them when the language changes. Install patches the text
 * property setter and single-string SetText overloads on whichever TextMeshPro and UI.Text types
 * it finds. Later assignments through those setters run Translate, which swaps the string using
 * the two ordinal dictionaries and records the component with its English in a weakly held, capped
 * list. RefreshAll walks that list and writes the English back through the patched setter, so
 * Translate itself produces the text for the current Plugin.Chinese value. GameIsChinese reads the
 * game's locale through reflection and falls back to the system language.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;

namespace PingDisplay
{
    /// <summary>
    /// Shows the config manager's labels in Chinese.
    ///
    /// A prefix on the text setters of UnityEngine.UI.Text and the TextMeshPro
    /// text components replaces known English labels at the moment they are
    /// assigned, so labels created after the prefix is installed are covered too.
    ///
    /// Two jobs:
    ///  - forward: English -> Chinese while the game is Chinese (no-op while it
    ///    is English).
    ///  - reverse: labels we already translated are remembered together with
    ///    their English, and re-deriving them from the remembered English is
    ///    what makes live language switching work.
    /// </summary>
    internal static class ConfigLabels
    {
        /// <summary>
        /// BepInEx log source shared by the install, patch and refresh messages.
        /// </summary>
        private static readonly ManualLogSource LogSource = Logger.CreateLogSource("PingDisplay");

        /// <summary>
        /// Ordinal lookup is exact and case-sensitive, so both the camel-case and the spaced form
        /// of a label are listed; for example "FontSize" and "Font Size" give the same Chinese.
        /// AddPair can add or overwrite entries at runtime.
        /// </summary>
        private static readonly Dictionary<string, string> EnToCn = new Dictionary<string, string>(StringComparer.Ordinal)
        {
            ["General"] = "通用",
            ["Display"] = "显示",
            ["Colors"] = "颜色",
            ["MaxPing"] = "最大延迟",
            ["Max Ping"] = "最大延迟",
            ["Stats"] = "统计",
            ["Language"] = "语言",
            ["Corner"] = "显示位置",
            ["PaddingLeft"] = "左边距",
            ["Padding Left"] = "左边距",
            ["PaddingRight"] = "右边距",
            ["Padding Right"] = "右边距",
            ["PaddingTop"] = "上边距",
            ["Padding Top"] = "上边距",
            ["PaddingBottom"] = "下边距",
            ["Padding Bottom"] = "下边距",
            ["CustomFontFile"] = "自定义字体文件",
            ["Custom Font File"] = "自定义字体文件",
            ["FontSize"] = "字体大小",
            ["Font Size"] = "字体大小",
            ["FontColor"] = "字体颜色",
            ["Font Color"] = "字体颜色",
            ["ShowMsSuffix"] = "显示ms后缀",
            ["Show Ms Suffix"] = "显示ms后缀",
            ["ShowLabel"] = "显示标签",
            ["Show Label"] = "显示标签",
            ["ShowInMenu"] = "菜单中显示",
            ["Show In Menu"] = "菜单中显示",
            ["GreenThreshold"] = "绿色阈值",
            ["Green Threshold"] = "绿色阈值",
            ["YellowThreshold"] = "黄色阈值",
            ["Yellow Threshold"] = "黄色阈值",
            ["OrangeThreshold"] = "橙色阈值",
            ["Orange Threshold"] = "橙色阈值",
            ["OutlineColor"] = "边缘颜色",
            ["Outline Color"] = "边缘颜色",
            ["OutlineWidth"] = "边缘厚度",
            ["Outline Width"] = "边缘厚度",
            ["ShowMaxPing"] = "显示最大延迟",
            ["Show Max Ping"] = "显示最大延迟",
            ["MaxPingFontSize"] = "最大延迟字体大小",
            ["Max Ping Font Size"] = "最大延迟字体大小",
            ["MaxPingColor"] = "最大延迟颜色",
            ["Max Ping Color"] = "最大延迟颜色",
            ["ResetInterval"] = "重置间隔",
            ["Reset Interval"] = "重置间隔",
            ["RegionNotifyDuration"] = "地区显示时长",
            ["Region Notify Duration"] = "地区显示时长",
            ["ShowAvgPing"] = "显示平均延迟",
            ["Show Avg Ping"] = "显示平均延迟",
            ["ShowJitter"] = "显示抖动",
            ["Show Jitter"] = "显示抖动",
            ["ShowPacketLoss"] = "显示丢包率",
            ["Show Packet Loss"] = "显示丢包率",
            ["ShowHostPing"] = "显示主机延迟",
            ["Show Host Ping"] = "显示主机延迟",
            ["ShowHostPingWarning"] = "主机延迟波动警告",
            ["Show Host Ping Warning"] = "主机延迟波动警告",
            ["HostWarningThreshold"] = "波动警告阈值",
            ["Host Warning Threshold"] = "波动警告阈值",
            ["Auto"] = "自动",
            ["Chinese"] = "中文",
            ["English"] = "英文",
            ["TopLeft"] = "左上",
            ["Top Left"] = "左上",
            ["TopRight"] = "右上",
            ["Top Right"] = "右上",
            ["BottomLeft"] = "左下",
            ["Bottom Left"] = "左下",
            ["BottomRight"] = "右下",
            ["Bottom Right"] = "右下",
        };

        /// <summary>
        /// Empty at start and filled only by AddPair with bothWays set. Translate uses it to
        /// recognise a label that already shows Chinese and recover its English.
        /// </summary>
        private static readonly Dictionary<string, string> CnToEn = new Dictionary<string, string>(StringComparer.Ordinal);

        /// <summary>
        /// One remembered component. The WeakReference does not keep the component from being
        /// collected, and English holds the text Translate last resolved for it.
        /// </summary>
        private sealed class TrackedLabel
        {
            internal WeakReference Target;
            internal string English;
        }

        /// <summary>
        /// Ordered oldest first, because Track only ever appends.
        /// </summary>
        private static readonly List<TrackedLabel> Tracked = new List<TrackedLabel>();
        private const int MaxTracked = 512;

        internal static void AddPair(string english, string chinese, bool bothWays)
        {
            // Null or empty halves are ignored, so no mapping is recorded.
            if (string.IsNullOrEmpty(english) || string.IsNullOrEmpty(chinese))
            {
                return;
            }
            if (string.Equals(english, chinese, StringComparison.Ordinal))
            {
                return; // some labels really are the same in both languages - leave them alone
            }
            // Indexer assignment overwrites, so the last call wins for a given English. In CnToEn
            // the last call wins for a given Chinese, so two English forms added with bothWays map
            // back to whichever came last.
            EnToCn[english] = chinese;
            if (bothWays)
            {
                CnToEn[chinese] = english;
            }
        }

        // ------------------------------------------------------------------ hooks

        // Prefix on every text setter. Substitutes the incoming string, so the
        // substituted value is what gets displayed, and remembers the component.
        private static void Translate(ref string __0, object __instance)
        {
            // Null or empty text passes through and the component is not tracked.
            if (string.IsNullOrEmpty(__0))
            {
                return;
            }
            string english;
            string chinese;
            // The English map is checked first, so a string present in both maps is treated as
            // English.
            if (EnToCn.TryGetValue(__0, out chinese))
            {
                english = __0;
            }
            else if (CnToEn.TryGetValue(__0, out english))
            {
                chinese = __0; // a Chinese label we made earlier
            }
            else
            {
                // Unknown strings are displayed unchanged and their component is not remembered.
                return;
            }

            // The English is stored even when Chinese is showing, which lets RefreshAll re-derive
            // the label in either language.
            Track(__instance, english);
            // For example, "Font Size" becomes "字体大小" while Chinese is active. If CnToEn maps
            // "字体大小" to "FontSize", assigning "字体大小" while English is active displays "FontSize".
            __0 = Plugin.Chinese ? chinese : english;
        }

        // Fallback prefix without the instance: only ever substitutes English with
        // Chinese, it never restores and tracks nothing.
        private static void TranslateOnly(ref string __0)
        {
            if (string.IsNullOrEmpty(__0))
            {
                return;
            }
            string chinese;
            if (!EnToCn.TryGetValue(__0, out chinese))
            {
                return;
            }
            // While the game is English the string passes through unchanged.
            if (Plugin.Chinese)
            {
                __0 = chinese;
            }
        }

        private static int PatchEverything(Harmony harmony, string prefixName)
        {
            // The prefix is looked up by name among the private static methods, and 0 is returned
            // if it is absent.
            MethodInfo prefix = typeof(ConfigLabels).GetMethod(prefixName,
                BindingFlags.NonPublic | BindingFlags.Static);
            if (prefix == null)
            {
                return 0;
            }
            var hook = new HarmonyMethod(prefix);
            // Shared across all four types, so a MethodInfo already in the set is not patched a
            // second time.
            var patched = new HashSet<MethodInfo>();
            int count = 0;
            count += PatchSetter(harmony, hook, patched, "TMPro.TMP_Text", "Unity.TextMeshPro");
            count += PatchSetter(harmony, hook, patched, "TMPro.TextMeshProUGUI", "Unity.TextMeshPro");
            count += PatchSetter(harmony, hook, patched, "TMPro.TextMeshPro", "Unity.TextMeshPro");
            count += PatchSetter(harmony, hook, patched, "UnityEngine.UI.Text", "UnityEngine.UI");
            // Total number of setters patched with this prefix.
            return count;
        }

        internal static void Install(Harmony harmony)
        {
            int patched = PatchEverything(harmony, "Translate");

            // If the instance-taking prefix patched nothing, the simpler one is tried. It tracks
            // nothing, so RefreshAll then has nothing to re-apply.
            if (patched == 0)
            {
                patched = PatchEverything(harmony, "TranslateOnly");
            }

            if (patched == 0)
            {
                LogSource.LogWarning("[PingDisplay] no text setter found - config labels stay English.");
            }
            else
            {
                LogSource.LogInfo("[PingDisplay] config labels: " + patched + " text setter(s) patched.");
            }
        }

        private static int PatchSetter(Harmony harmony, HarmonyMethod prefix, HashSet<MethodInfo> seen,
            string typeName, string assemblyName)
        {
            int count = 0;
            // Any exception ends patching for this type and is logged at debug level. Patches
            // applied before it stay in place and are counted.
            try
            {
                Type type = FindType(typeName, assemblyName);
                if (type == null)
                {
                    return 0;
                }

                // The public `text` property setter.
                PropertyInfo textProp = type.GetProperty("text", BindingFlags.Instance | BindingFlags.Public);
                MethodInfo textSetter = textProp == null ? null : textProp.GetSetMethod();
                // The one-parameter check excludes indexer setters.
                if (textSetter != null && textSetter.GetParameters().Length == 1 && seen.Add(textSetter))
                {
                    harmony.Patch(textSetter, prefix: prefix);
                    count++;
                }

                // Public SetText overloads taking a single string.
                foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (m.Name != "SetText")
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    // Only overloads whose single parameter is exactly string qualify; other
                    // SetText overloads are left unpatched.
                    if (ps.Length == 1 && ps[0].ParameterType == typeof(string) && seen.Add(m))
                    {
                        harmony.Patch(m, prefix: prefix);
                        count++;
                    }
                }
            }
            catch (Exception ex)
            {
                LogSource.LogDebug("label patch skipped for " + typeName + ": " + ex.Message);
            }
            return count;
        }

        private static Type FindType(string typeName, string assemblyName)
        {
            // An assembly-qualified lookup with throwOnError false returns null instead of
            // throwing.
            Type type = Type.GetType(typeName + ", " + assemblyName, false);
            if (type != null)
            {
                return type;
            }
            // Scans only assemblies already loaded, matching by simple name, and returns null if
            // none holds the type.
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.GetName().Name == assemblyName)
                {
                    type = a.GetType(typeName, false);
                    if (type != null)
                    {
                        return type;
                    }
                }
            }
            return null;
        }

        private static void Track(object instance, string english)
        {
            if (instance == null)
            {
                return;
            }
            // Linear search by reference identity. A component already listed only has its English
            // updated, so it never appears twice.
            for (int i = 0; i < Tracked.Count; i++)
            {
                object alive = Tracked[i].Target.Target;
                if (alive != null && ReferenceEquals(alive, instance))
                {
                    Tracked[i].English = english;
                    return;
                }
            }
            // At capacity, dead references are pruned first, walking backwards so RemoveAt does
            // not skip entries.
            if (Tracked.Count >= MaxTracked)
            {
                // Drop dead references before anything else.
                for (int i = Tracked.Count - 1; i >= 0; i--)
                {
                    if (!Tracked[i].Target.IsAlive)
                    {
                        Tracked.RemoveAt(i);
                    }
                }
                // If every entry is still alive, the oldest one at index 0 is evicted to make
                // room.
                if (Tracked.Count >= MaxTracked)
                {
                    Tracked.RemoveAt(0);
                }
            }
            Tracked.Add(new TrackedLabel { Target = new WeakReference(instance), English = english });
        }

        // Called when the language changes: every label we know the English for is
        // put straight back, so the manager's pages switch without being reopened.
        internal static void RefreshAll()
        {
            int count = 0;
            // Iterates backwards so removing an entry does not skip the next one.
            for (int i = Tracked.Count - 1; i >= 0; i--)
            {
                TrackedLabel label = Tracked[i];
                object target = label.Target.Target;
                if (target == null)
                {
                    Tracked.RemoveAt(i);
                    continue;
                }
                try
                {
                    // The English goes through the patched setter, where Translate converts it to
                    // Chinese if Plugin.Chinese is set. Translate's Track call finds this same
                    // entry, so the list does not grow during the loop.
                    if (SetText(target, label.English))
                    {
                        count++;
                    }
                }
                catch (Exception ex)
                {
                    // A component that throws is dropped, so it is not retried on the next
                    // refresh.
                    Tracked.RemoveAt(i);
                    LogSource.LogDebug("label refresh dropped: " + ex.GetType().Name);
                }
            }
            LogSource.LogInfo("[PingDisplay] config labels re-applied on " + count + " component(s).");
        }

        /// <summary>
        /// Caches the text property per runtime type, including a null result, so reflection runs
        /// once per type.
        /// </summary>
        private static readonly Dictionary<Type, PropertyInfo> TextSetters = new Dictionary<Type, PropertyInfo>();

        private static bool SetText(object target, string english)
        {
            Type type = target.GetType();
            PropertyInfo prop;
            if (!TextSetters.TryGetValue(type, out prop))
            {
                prop = type.GetProperty("text", BindingFlags.Instance | BindingFlags.Public);
                TextSetters[type] = prop;
            }
            // Returns false for a type without a writable text property, and that component is not
            // counted.
            if (prop == null || !prop.CanWrite)
            {
                return false;
            }
            prop.SetValue(target, english, null); // goes through the patched setter
            return true;
        }

        // ---------------------------------------------------------- game language

        // Reads the game's own localization; the system language is only the
        // fallback when that finds nothing.
        internal static bool GameIsChinese()
        {
            try
            {
                // Looks up LocalizationManager in the assembly that defines SemiFunc; a missing
                // type skips to the system-language fallback.
                Type manager = typeof(SemiFunc).Assembly.GetType("LocalizationManager");
                if (manager != null)
                {
                    // A public static field named instance is tried first, then a property of that
                    // name.
                    object instance = manager.GetField("instance",
                            BindingFlags.Public | BindingFlags.Static)?.GetValue(null)
                        ?? manager.GetProperty("instance",
                            BindingFlags.Public | BindingFlags.Static)?.GetValue(null, null);
                    if (instance != null)
                    {
                        // Each step of ActiveLocale.LocaleReference.Identifier.Code is
                        // null-conditional, so any missing member or null value leaves code null.
                        object locale = manager.GetProperty("ActiveLocale")?.GetValue(instance, null);
                        object reference = locale?.GetType().GetProperty("LocaleReference")?.GetValue(locale, null);
                        object identifier = reference?.GetType().GetProperty("Identifier")?.GetValue(reference, null);
                        string code = identifier?.GetType().GetProperty("Code")?.GetValue(identifier, null) as string;
                        if (!string.IsNullOrEmpty(code))
                        {
                            // A code such as "zh-Hans" gives true. A non-empty code like "en"
                            // gives false without consulting the system language.
                            return code.StartsWith("zh", StringComparison.OrdinalIgnoreCase);
                        }
                    }
                }
            }
            catch
            {
            }

            // Reached when no locale code was found or reflection threw. Only the three Chinese
            // system languages count.
            SystemLanguage language = Application.systemLanguage;
            return language == SystemLanguage.Chinese
                || language == SystemLanguage.ChineseSimplified
                || language == SystemLanguage.ChineseTraditional;
        }
    }
}
