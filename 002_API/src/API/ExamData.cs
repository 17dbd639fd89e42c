namespace TORSARIA;

using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using static Tests;

/// <summary>
/// Gets a summary list of appointments for an exam date.  If ExamDate is null gets the list of past exams not checked in.
/// </summary>
public class ExamData : APIRequest<ExamDataResult>
{
	/// <summary>
	/// Nullable, so null can be sent. It is passed as given, without UTC conversion.
	/// </summary>
	[JsonInclude] public DateTime? ExamDate	{ get; set; }
	/// <summary>
	/// Optional filter text, sent as null when unset.
	/// </summary>
	[JsonInclude] public string?			SearchText	{ get; set; }

	/// <summary>
	/// API Controller
	/// </summary>
	public override string APIUri => "ExamData";
}

/// <summary>
/// Response for <see cref="ExamData"/>
/// </summary>
public class ExamDataResult : APIResponse
{
	#region Private Members
	#endregion

	#region Public Members

    /// <summary>
    /// A flag attached to an exam entry. Index is excluded from JSON, so it is 0 after
    /// deserialization until the caller assigns it.
    /// </summary>
    public class ExamFlag
    {
		/// <summary>
		/// DataTable index value of this flag (not saved in API, for convenience only)
		/// </summary>
		[JsonIgnore] public long Index { get; set; }

		/// <summary>
		/// Name of flag
		/// </summary>
		public string? Name				{ get; set; }
		/// <summary>
		/// True if this is an error condition.
		/// </summary>
		public bool IsError				{ get; set; }
		/// <summary>
		/// If true then don't show on a timeline (grid view)
		/// </summary>
		public bool DefHide				{ get; set; }
		/// <summary>
		/// If non-zero overrides the default background color for this column
		/// </summary>
		public int? BackColor			{ get; set; }
		/// <summary>
		/// If non-zero overrides the default foreground color for this column
		/// </summary>
		public int? ForeColor			{ get; set; }
	}

	/// <summary>
	/// One appointment row. The nullable dates stay null when absent. ServerTime and the keys fall
	/// back to their defaults.
	/// </summary>
	public class ExamEntry
	{
		public PrimaryKey TestSeriesKey		{ get; set; }
		public ETestTypes TestType			{ get; set; }
		public DateTime? ExamDate			{ get; set; }
		public DateTime? CheckInTime		{ get; set; }
        public int QuestionCount			{ get; set; }
		public DateTime ServerTime			{ get; set; }
		public PrimaryKey ScheduleKey		{ get; set; }
		public DateTime? ScheduleDateTime	{ get; set; }
		public PrimaryKey EmployeeKey		{ get; set; }
		public string? EmployeeFName		{ get; set; }
        public string? EmployeeLName		{ get; set; }
		public PrimaryKey ClientKey			{ get; set; }
		public string? ClientName			{ get; set; }
		public PrimaryKey TestTypeKey		{ get; set; }
        public string? TestTypeName			{ get; set; }
		public PrimaryKey ExaminerKey		{ get; set; }
        public string? ExaminerName			{ get; set; }
		public PrimaryKey LocationKey		{ get; set; }
        public string? LocationName			{ get; set; }
		public string? Language				{ get; set; }
        public bool Reviewed				{ get; set; }
        public ELockStatus Locked  			{ get; set; }
		public ESchPolyStatus SchStatus		{ get; set; }
		public string? OfficeNotes			{ get; set; }
		public PrimaryKey PaymentKey		{ get; set; }
        /// <summary>
        /// Flags may be null rather than empty. Thumbnail is carried as base64 text by
        /// System.Text.Json.
        /// </summary>
        public List<ExamFlag>? Flags		{ get; set; }
        public byte[]? Thumbnail			{ get; set; }
    }

    #endregion

    /// <summary>
    /// Stays null if the response has no Exams property.
    /// </summary>
    [JsonInclude] public List<ExamEntry>? Exams	{ get; set; }


	#region Methods

    [JsonConstructor]
	public ExamDataResult()
	{
	}
}

#endregion
