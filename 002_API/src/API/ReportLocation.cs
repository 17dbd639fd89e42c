using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using TORSARIA.App;

namespace TORSARIA;


public class ReportLocation : APIRequest<ReportLocationResponse>
{
	#region Public members

	[JsonInclude] public List<GPSData> Locations { get; set; }
	[JsonInclude] public PrimaryKey DeviceKey { get; set; }
	#endregion


	#region Methods

	/// <summary>
	/// Starts with an empty list, not null, so Add works immediately.
	/// </summary>
	public ReportLocation()
    {
		Locations		= new List<GPSData>();
	}

	/// <summary>
	/// Stores the caller's list reference, not a copy. Later changes to that list change what is
	/// sent.
	/// </summary>
	public ReportLocation(List<GPSData> locations)
    {
        Locations = locations;
    }
	public override string APIUri => "ReportLocation";
	#endregion

	#region Structures
	/// <summary>
	/// A single GPS recording 
	/// </summary>
	public class GPSData
    {
		/// <summary>
		/// Kind is kept as given. No UTC conversion is done here.
		/// </summary>
		public DateTime Recorded { get; set; }
		public double Lat		{ get; set; }
		public double Lon		{ get; set; }
		/// <summary>
		/// Null when the device reports no altitude.
		/// </summary>
		public double? Altitude { get; set; }
	}

	#endregion
}

public class ReportLocationResponse : APIResponse
{
	#region Public Members

	/// <summary>
	/// Response indicating if the location was successfully recorded or not
	/// </summary>
	[JsonInclude] public bool OK { get; set; }

	#endregion

	/// <summary>
	/// Constructor for deserialization
	/// </summary>
	[JsonConstructor]
	public ReportLocationResponse()
	{
	}
}
