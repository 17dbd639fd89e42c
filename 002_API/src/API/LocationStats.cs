namespace TORSARIA;

using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

/// <summary>
/// Gets a summary of how many exams are at each location, still pending, completed, etc.
/// </summary>
public class LocationStats : APIRequest<LocationStatsResult>
{
	/// <summary>
	/// Non-nullable. If it is never assigned, DateTime.MinValue is sent.
	/// </summary>
	[JsonInclude] public DateTime ExamDate { get; set; }

	/// <summary>
	/// API Controller
	/// </summary>
	public override string APIUri => "LocationStats";
}

/// <summary>
/// Response for <see cref="LocationStats"/>
/// </summary>
public class LocationStatsResult : APIResponse
{
	#region Structures

	/// <summary>
	/// Per-location counts for the requested date, including a Scheduled total that examiner stats
	/// lack.
	/// </summary>
	public class LocationStatEntry
	{
		public PrimaryKey LocationKey	{ get; set; }
		public string? LocationName		{ get; set; }
		public int Scheduled			{ get; set; }
		public int Ready				{ get; set; }
		public int InProgress			{ get; set; }
		public int Completed			{ get; set; }
	}

	#endregion

	#region Public Members

	/// <summary>
	/// Null when the response omits it.
	/// </summary>
	[JsonInclude] public List<LocationStatEntry>? Stats { get; set; }

    #endregion

    [JsonConstructor]
	public LocationStatsResult()
	{
	}
}
