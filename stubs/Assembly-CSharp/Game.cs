// Stand-in for the game's own assembly, which cannot be had here. It holds only the types that the
// plug-in reads by reflection; the host sets the active locale.

/// <summary>
/// Stand-in for the game's helper class. Only its type is used, to find the game's assembly.
/// </summary>
public static class SemiFunc
{
}

/// <summary>
/// Stand-in for the game's localization manager. Without an instance the game has no language.
/// </summary>
public class LocalizationManager
{
    public static LocalizationManager instance;

    public Locale ActiveLocale { get; set; }
}

/// <summary>
/// The game's active locale.
/// </summary>
public class Locale
{
    public Locale(string code)
    {
        LocaleReference = new LocaleReference(code);
    }

    public LocaleReference LocaleReference { get; }
}

/// <summary>
/// The reference that names a locale.
/// </summary>
public class LocaleReference
{
    public LocaleReference(string code)
    {
        Identifier = new LocaleIdentifier(code);
    }

    public LocaleIdentifier Identifier { get; }
}

/// <summary>
/// The identifier of a locale, holding its code, for example "zh-Hans" or "en".
/// </summary>
public class LocaleIdentifier
{
    public LocaleIdentifier(string code)
    {
        Code = code;
    }

    public string Code { get; }
}
