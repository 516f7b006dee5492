// Stand-in for Unity's UnityEngine assembly, which cannot be had here. It holds only the members
// that the plug-in and its hosts call.
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in for the base class of Unity components. It does nothing.
    /// </summary>
    public class MonoBehaviour
    {
    }

    /// <summary>
    /// The languages that the plug-in tells apart.
    /// </summary>
    public enum SystemLanguage
    {
        Chinese,
        English,
        ChineseSimplified,
        ChineseTraditional,
        Unknown,
    }

    /// <summary>
    /// Stand-in for Unity's application information.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// The language of the operating system, worked out from its UI culture.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                // Chinese cultures descend from zh-Hans or zh-Hant, for example zh-CN from zh-Hans
                // and zh-TW from zh-Hant.
                for (CultureInfo c = culture; !string.IsNullOrEmpty(c.Name); c = c.Parent)
                {
                    if (c.Name == "zh-Hans")
                    {
                        return SystemLanguage.ChineseSimplified;
                    }
                    if (c.Name == "zh-Hant")
                    {
                        return SystemLanguage.ChineseTraditional;
                    }
                }
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "zh":
                        return SystemLanguage.Chinese;
                    case "en":
                        return SystemLanguage.English;
                    default:
                        return SystemLanguage.Unknown;
                }
            }
        }
    }
}
