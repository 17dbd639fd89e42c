namespace TORSARIA;

using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

/// <summary>
/// Gets a summary of how many exams of given types are assigned to each examiner, still pending, completed, etc.
/// </summary>
public class ExaminerStats : APIRequest<ExaminerStatsResult>
{
	/// <summary>
	/// Non-nullable. If it is never assigned, DateTime.MinValue is sent.
	/// </summary>
	[JsonInclude] public DateTime ExamDate { get; set; }

	/// <summary>
	/// API Controller
	/// </summary>
	public override string APIUri => "ExaminerStats";
}

/// <summary>
/// Response for <see cref="ExaminerStats"/>
/// </summary>
public class ExaminerStatsResult : APIResponse
{
	#region Structures

	/// <summary>
	/// Per-examiner counts for the requested date. Status is free text.
	/// </summary>
	public class ExaminerStatEntry
	{
		public PrimaryKey ExaminerKey	{ get; set; }
		public string? ExaminerName		{ get; set; }
		public string? Status			{ get; set; }
		public int Ready				{ get; set; }
		public int InProgress			{ get; set; }
		public int Completed			{ get; set; }
	}

	#endregion

	#region Public Members

	/// <summary>
	/// Null when the response omits it.
	/// </summary>
	[JsonInclude] public List<ExaminerStatEntry>? Stats { get; set; }

    #endregion

    [JsonConstructor]
	public ExaminerStatsResult()
	{
	}
}
