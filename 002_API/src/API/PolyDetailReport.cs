namespace TORSARIA;

using System.Text.Json.Serialization;

/// <summary>
/// Request a polygraph detail report
/// </summary>
public class PolyDetailReport : APIRequest<PolyDetailReportResult>
{
	/// <summary>
	/// The series to report on. It is a property, so it serializes without IncludeFields.
	/// </summary>
	[JsonInclude] public PrimaryKey TestSeriesKey { get; set; }

    public override string APIUri => "PolyDetailReport";
}

/// <summary>
/// Detail report result
/// </summary>
public class PolyDetailReportResult : APIResponse
{
	/// <summary>
	/// Echoes the requested series key.
	/// </summary>
	[JsonInclude] public PrimaryKey TestSeriesKey { get; set; }

	/// <summary>
	/// Zip file containing all pdfs
	/// </summary>
	[JsonInclude] public byte[]? FileData    { get; set; }

	[JsonConstructor]
	public PolyDetailReportResult()
	{
	}
}
