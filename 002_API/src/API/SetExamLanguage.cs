/*
 * Sends an exam key and a language key to the SetExamLanguage controller. The result carries back
 * one key, which the keyed constructor sets directly.
 */
namespace TORSARIA;

using System.Text.Json.Serialization;

/// <summary>
/// Sets the language to be used for an exam
/// </summary>
public class SetExamLanguage : APIRequest<SetExamLanguageResult>
{
	#region Public members

	[JsonInclude] public PrimaryKey			Key;
	[JsonInclude] public PrimaryKey			LanguageKey;

    #endregion

    public SetExamLanguage(PrimaryKey key, PrimaryKey languageKey)
    {
		Key         = key;
        LanguageKey = languageKey;
    }

	public override string APIUri => "SetExamLanguage";
}

public class SetExamLanguageResult : APIResponse
{
    #region Public members

    [JsonInclude] public PrimaryKey			Key;

    #endregion

    /// <summary>
    /// The deserializer uses this parameterless constructor to rebuild the result.
    /// </summary>
    [JsonConstructor]
	public SetExamLanguageResult()
	{
	}

	public SetExamLanguageResult(PrimaryKey inKey)
    {
		Key = inKey;
	}
}
