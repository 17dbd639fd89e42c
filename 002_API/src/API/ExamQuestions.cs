namespace TORSARIA;

using System.Text.Json.Serialization;

/// <summary>
/// Gets the questions for an exam defined by the iTestSeriesKey
/// </summary>
public class ExamQuestions : APIRequest<ExamQuestionsResult>
{
	/// <summary>
	/// Field, so JsonInclude is required to serialize it.
	/// </summary>
	[JsonInclude] public PrimaryKey TestSeriesKey;
	/// <summary>
	/// Selects the language of the returned questions.
	/// </summary>
	[JsonInclude] public PrimaryKey LangKey;

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="testSeriesKey"></param>
	public ExamQuestions(PrimaryKey testSeriesKey, PrimaryKey langKey)
    {
		TestSeriesKey       = testSeriesKey;
        LangKey             = langKey;
    }

    /// <summary>
    /// API Controller
    /// </summary>
    public override string APIUri => "ExamQuestions";
}

/// <summary>
/// Response for <see cref="ExamQuestions"/>
/// </summary>
public class ExamQuestionsResult : APIResponse
{
	#region Public Members

	/// <summary>
	/// Echoes the series key that was requested.
	/// </summary>
	[JsonInclude] public PrimaryKey TestSeriesKey;

	#endregion


	/// <summary>
	/// Default constructor
	/// </summary>
	[JsonConstructor]
	public ExamQuestionsResult()
	{
	}

	/// <summary>
	/// Normal constructor
	/// </summary>
	/// <param name="inTestSeriesKey"></param>
	public ExamQuestionsResult(PrimaryKey inTestSeriesKey)
    {
		// Lets a response carry its series key back to the caller.
		TestSeriesKey = inTestSeriesKey;
    }
}
