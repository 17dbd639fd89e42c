/*
 * Represents a language as an enum value, a code, a display name and a CultureInfo, with English
 * and Spanish predefined. Static defaults for the database, UI and code languages all start as
 * English, and only the UI default has a public setter. Lookups walk a lazily built list of the
 * predefined languages and match by enum value or by code. A hyphenated code falls back to its
 * two-letter prefix, and a code that still has no match can optionally become a new
 * unknown-language instance built from its culture. The equality operators and Equals treat two
 * instances as equal when their codes or their enum values match.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Serialization;

#pragma warning disable CS8618 // Non-nullable field must contain a value.

namespace TORSARIA;

#region CLang
/// <summary>
/// CLang - Handles language representation
/// </summary>
public class CLang
{
    /// <summary>
    /// ELang - this list the possible languages have options for.
    /// </summary>
    public enum ELang
    {
        eUnknown = -1,
        eEnglish,
        eSpanish
    }

    /// <summary>
    /// Each construction builds a specific culture from the code, so "en" and "es" must be names
    /// that CultureInfo accepts.
    /// </summary>
    static public readonly CLang English = new CLang(ELang.eEnglish, "en",   "English");
    static public readonly CLang Spanish = new CLang(ELang.eSpanish, "es", "Spanish");

    private static CLang sDefLangDB = English;
    private static CLang sDefLangUI = English;
    private static CLang sDefLangCode = English;

    /// <summary>
    /// No code here calls the private setter, so this returns sDefLangDB, which starts as English.
    /// </summary>
    public static CLang DefaultDB
    {
        get { return sDefLangDB; }
        private set
        {
            sDefLangDB = value;
        }
    }
    public static CLang DefaultCode
    {
        get { return sDefLangCode; }
    }
    /// <summary>
    /// UserInterfaceLanguage - Get/Set the UI readable language for the system
    /// </summary>
    public static CLang Default
    {
        get { return sDefLangUI; }
        set
        {
            sDefLangUI = value;
        }
    }

    [JsonConstructor]
    public CLang() {}

    /// <summary>
    /// Culture-based instances get eUnknown and use the culture's string form, such as "en-US", as
    /// their code.
    /// </summary>
    public CLang(CultureInfo inCulture)
    {
        Lang    = ELang.eUnknown;
        Code    = inCulture.ToString();
        Name    = inCulture.DisplayName;
        Culture = inCulture;
    }

    public CLang(ELang inLang, string inCode, string inName)
    {
        Lang    = inLang;
        Code    = inCode;
        Name    = inName;
        Culture = CultureInfo.CreateSpecificCulture(inCode);
    }

    public CLang(ELang inLang, string inCode, CultureInfo inCulture)
    {
        Lang    = inLang;
        Code    = inCode;
        Name    = inCulture.DisplayName;
        Culture = inCulture;
    }

    static public bool operator ==(CLang obj1, CLang obj2)
    {
        // check for null
        if (((object)obj1 == null) && ((object)obj2 == null)) return true;
        if (((object)obj1 == null) || ((object)obj2 == null)) return false;

        // A match on either field is enough for equality.
        if (obj1.Code == obj2.Code) return true;
        if (obj1.Lang == obj2.Lang) return true;

        return false;
    }
    static public bool operator !=(CLang obj1, CLang obj2)
    {
        return !(obj1 == obj2);
    }

    protected static List<CLang>? sLanguages = null;
    /// <summary>
    /// The list is built on the first call and then reused, so every caller gets the same list
    /// instance.
    /// </summary>
    static public List<CLang> GetLanguages()
    {
        if (sLanguages == null)
        {
            sLanguages = new List<CLang>();
            sLanguages.Add(English);
            sLanguages.Add(Spanish);
        }
        return sLanguages;
    }

    /// <summary>
    /// There is no match for eUnknown, because neither listed language carries it, so the result is
    /// null.
    /// </summary>
    static public CLang? GetLanguage(ELang inLang)
    {
        foreach (CLang lang in GetLanguages())
        {
            if (lang.Lang == inLang)
                return lang;
        }
        return null;
    }
    static public CLang? GetLanguage(string inCode, bool inCreateIfNotFound = true)
    {
        List<CLang> langs = GetLanguages();

        foreach (CLang lang in langs)
        {
            if (lang.Code == inCode)
                return lang;
        }

        // see if first 2 letters will match
        if (inCode.Contains('-'))
        {
            string twoLetter = inCode.Substring(0, 2);

            // see if the first two characters match one of the languages
            foreach (CLang lang in langs)
            {
                if (lang.Code == twoLetter)
                    return lang;
            }
        }

        // create a new language and return it
        if (inCreateIfNotFound)
        {
            CultureInfo culture = CultureInfo.CreateSpecificCulture(inCode);
            return new CLang(ELang.eUnknown, inCode, culture);
        }
        else
            return null;
    }

    public override bool Equals(object? obj)
    {
        if ((object)this == obj)
            return true;

        if (obj == null)
            return false;

        CLang? lang = obj as CLang;

        // This uses the overloaded == operator, so Equals follows the same code-or-enum rule.
        if (lang != null)
        {
            if (lang == this)
                return true;
        }
        return false;
    }

    public override int GetHashCode()
    {
        return Name.GetHashCode();
    }

    public ELang    Lang;
    public string   Code;
    public string   Name;
    public CultureInfo Culture;
}
#endregion
