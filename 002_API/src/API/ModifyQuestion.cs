namespace TORSARIA;

using System.Text.Json.Serialization;

/// <summary>
/// Modifies a question for an exam defined by the iTestSeriesKey
/// </summary>
public class ModifyQuestion : APIRequest<ModifyQuestionResult>
{
	/// <summary>
	/// All four members are fields and need JsonInclude.
	/// </summary>
	[JsonInclude] public PrimaryKey TestSeriesKey;
	[JsonInclude] public PrimaryKey QuestionKey;
	[JsonInclude] public PrimaryKey LangKey;
	[JsonInclude] public string? QuestionText;

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="testSeriesKey"></param>
	public ModifyQuestion(PrimaryKey testSeriesKey)
    {
		// Only the series key is set. QuestionKey, LangKey and QuestionText keep their defaults
		// unless assigned before sending.
		TestSeriesKey = testSeriesKey;
    }

    /// <summary>
    /// API Controller
    /// </summary>
    public override string APIUri => "ModifyQuestion";
}

/// <summary>
/// Response for <see cref="ModifyQuestion"/>
/// </summary>
public class ModifyQuestionResult : APIResponse
{
	#region Public Members

	[JsonInclude] public PrimaryKey TestSeriesKey;
	[JsonInclude] public PrimaryKey QuestionKey;

	#endregion


	[JsonConstructor]
	public ModifyQuestionResult()
	{
	}

	/// <summary>
	/// Echoes the series key so the caller can match the result.
	/// </summary>
	public ModifyQuestionResult(PrimaryKey inTestSeriesKey)
    {
		TestSeriesKey = inTestSeriesKey;
    }
}
