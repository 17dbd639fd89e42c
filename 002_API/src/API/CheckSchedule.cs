using System;
using System.Collections.Generic;

namespace TORSARIA;

using System.Text.Json.Serialization;

public class CheckSchedule : APIRequest<CheckScheduleResponse>
{
	#region Public Members

	/// <summary>
	/// Optional limit on the schedule range. It is sent as null when not set.
	/// </summary>
	[JsonInclude]	public DateTime?				LatestDate { get; set; }

	#endregion

	/// <summary>
	/// LatestDate stays null.
	/// </summary>
	public CheckSchedule()
	{
	}

	#region Methods

	public override string APIUri => "CheckSchedule";

	#endregion
}

/// <summary>
/// Response from submitting a check schedule request
/// </summary>
public class CheckScheduleResponse : APIResponse
{
	#region Public Members

	/// <summary>
	/// List of scheduled exams for the user
	/// </summary>
	[JsonInclude] public List<Schedule>? Schedules { get; set; }

	#endregion
	#region Structures

	/// <summary>
	/// One scheduled exam. DateTime is non-nullable, so it reads DateTime.MinValue if the server
	/// omits it.
	/// </summary>
	public class Schedule
	{
		public PrimaryKey Key           { get; set; }
        public DateTime DateTime        { get; set; }
        public string? TestType         { get; set; }
        public string? Client           { get; set; }
    }

    #endregion

    /// <summary>
    /// Constructor for deserialization
    /// </summary>

    [JsonConstructor]
    public CheckScheduleResponse()
	{
	}
}
