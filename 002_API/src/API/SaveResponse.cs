/*
 * Sends the responses for one test series to the SaveResponse controller: pretest, exam and
 * post-test text, answer keys, an optional instruction code and TestResponseKey. The result echoes
 * the test series key and carries back a response key.
 */
namespace TORSARIA;

using System.Text.Json.Serialization;
using static Tests;

public class SaveResponse : APIRequest<SaveResponseResult>
{
    #region Public Members

	[JsonInclude] public PrimaryKey TestSeriesKey;
	[JsonInclude] public PrimaryKey TestResponseKey;
    [JsonInclude] public string? Pretest;
    [JsonInclude] public PrimaryKey PretestAnswerKey;
    [JsonInclude] public string? Exam;
    [JsonInclude] public PrimaryKey ExamAnswerKey;
    [JsonInclude] public EInstCode? InstCode;
    [JsonInclude] public string? PostTest;

    #endregion

    /// <summary>
    /// Only TestSeriesKey is set here; every other field keeps its default until assigned.
    /// </summary>
    public SaveResponse(PrimaryKey testSeriesKey)
	{
		TestSeriesKey = testSeriesKey;
	}

	public override string APIUri => "SaveResponse";
}

public class SaveResponseResult : APIResponse
{
	#region Public Members

	[JsonInclude] public PrimaryKey TestSeriesKey;

	[JsonInclude] public PrimaryKey TestResponseKey;
	#endregion


	[JsonConstructor]
	public SaveResponseResult()
	{
	}

	/// <summary>
	/// Normal constructor
	/// </summary>
	/// <param name="inTestSeriesKey"></param>
	public SaveResponseResult(PrimaryKey inTestSeriesKey)
    {
		TestSeriesKey = inTestSeriesKey;
    }
}
