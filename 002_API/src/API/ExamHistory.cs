/*
 * Requests a person's past exams from the ExamHistory controller, sending the person key and an
 * optional current test series key. It receives ExamHistoryResult, which holds one HistoricalExam
 * entry per exam. Each entry pairs keys with names for client, examiner and test type, alongside
 * the exam date.
 */
namespace TORSARIA;

using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

/// <summary>
/// Gets the historical exam information for a rider
/// </summary>
public class ExamHistory : APIRequest<ExamHistoryResult>
{
	[JsonInclude] public PrimaryKey? PersonKey;
	[JsonInclude] public PrimaryKey? CurrentTestSeries;

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="personKey"></param>
	public ExamHistory(PrimaryKey? personKey, PrimaryKey? currentTestSeries)
    {
		PersonKey				= personKey;
		CurrentTestSeries		= currentTestSeries;
    }

	/// <summary>
	/// API Controller
	/// </summary>
	public override string APIUri => "ExamHistory";
}

/// <summary>
/// Response for <see cref="ExamHistory"/>
/// </summary>
public class ExamHistoryResult : APIResponse
{
	#region Private Members
	#endregion

	#region Public Members

	[JsonInclude] public PrimaryKey? PersonKey;
    [JsonInclude] public List<HistoricalExam>? HistoricalExams;

    #endregion

    #region Structures

    /// <summary>
    /// A single historical exam
    /// </summary>
    public class HistoricalExam
	{
		public PrimaryKey TestSeriesKey { get; set; }
		public DateTime ExamDate        { get; set; }
		public PrimaryKey ClientKey     { get; set; }
		public string? ClientName       { get; set; }
		public PrimaryKey ExaminerKey   { get; set; }
		public string? ExaminerName     { get; set; }
		public PrimaryKey TestTypeKey   { get; set; }
		public string? TestTypeName     { get; set; }
	}

	#endregion

	[JsonConstructor]
	public ExamHistoryResult()
	{
	}

	public ExamHistoryResult(PrimaryKey? inPersonKey)
    {
		PersonKey			= inPersonKey;
		// The JSON constructor leaves HistoricalExams null, but this one starts an empty list so
		// callers can add entries straight away.
		HistoricalExams		= new List<HistoricalExam>();
	}
}
