/*
 * Sends one test series key to the ExamDetail controller and receives ExamDetailResult, a flat
 * record of that exam. The result pairs keys with display names for client, examiner, location and
 * test type. It also carries lock status, language, examinee name parts, exam and scheduled dates,
 * comments and the payment key.
 */
namespace TORSARIA;

using System;
using System.Text.Json.Serialization;
using static Tests;

/// <summary>
/// Gets the detail information for a specific test
/// </summary>
public class ExamDetail : APIRequest<ExamDetailResult>
{
	/// <summary>
	/// System.Text.Json serializes a plain public field like this one only because of JsonInclude.
	/// </summary>
	[JsonInclude] public PrimaryKey TestSeriesKey;

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="testSeriesKey"></param>
	public ExamDetail(PrimaryKey testSeriesKey)
    {
		TestSeriesKey		= testSeriesKey;
    }

	/// <summary>
	/// API Controller
	/// </summary>
	public override string APIUri => "ExamDetail";
}

/// <summary>
/// Response for <see cref="ExamDetail"/>
/// </summary>
public class ExamDetailResult : APIResponse
{
	#region Public Members

	[JsonInclude] public PrimaryKey TestSeriesKey;
	[JsonInclude] public PrimaryKey ScheduledKey;
	[JsonInclude] public ELockStatus Locked;
	[JsonInclude] public PrimaryKey TestTypeKey;
    [JsonInclude] public string? TestTypeName;
    [JsonInclude] public PrimaryKey ClientKey;
    [JsonInclude] public string? ClientName;
    [JsonInclude] public PrimaryKey ExaminerKey;
    [JsonInclude] public string? ExaminerName;
    [JsonInclude] public CLang? Language;
    [JsonInclude] public PrimaryKey ExamineeKey;
    [JsonInclude] public string? ExamineeFName;
    [JsonInclude] public string? ExamineeMName;
    [JsonInclude] public string? ExamineeLName;
    [JsonInclude] public DateTime? ExamDate;
    [JsonInclude] public DateTime? ScheduledDate;
    [JsonInclude] public PrimaryKey LocationKey;
    [JsonInclude] public string? LocationName;
	[JsonInclude] public string? Comments;
    [JsonInclude] public PrimaryKey PaymentKey;

	#endregion


	/// <summary>
	/// The parameterless constructor lets the deserializer create the result and then fill its
	/// fields.
	/// </summary>
	[JsonConstructor]
	public ExamDetailResult()
	{
	}
}
