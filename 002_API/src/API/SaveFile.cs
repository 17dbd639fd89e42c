using System;
using System.Text.Json.Serialization;

namespace TORSARIA;

/// <summary>
/// Send a file to a folder.
/// </summary>
public class SaveFile : APIRequest<SaveFileResult>
{
    /// <summary>
    /// File name
    /// </summary>
    [JsonInclude] public string FileName;

	/// <summary>
	/// Optional modification date string to mark the ZIP date.  If not supplied uses the current DateTime.Now
	/// </summary>
    [JsonInclude] public DateTime? ModDate;

    /// <summary>
    /// Full file 
    /// </summary>
    [JsonInclude] public byte[] FileData;
    /// <summary>
    /// filename and modDate are optional and are stored as given, so FileName can be null.
    /// </summary>
    public SaveFile(byte[] fileData, string? filename = null, DateTime? modDate = null)
    {
		FileData = fileData;
        FileName = filename;
        // When null, the summary's fallback to DateTime.Now applies.
        ModDate = modDate;
    }

    /// <summary>
    /// API Controller
    /// </summary>
    public override string APIUri => "SaveFile";

    /// <summary>
    /// Saving is a special case w/ a special URI
    /// </summary>
	public override APIServerGroup ServerGroup => APIServerGroup.Support;
}

#region Results

/// <summary>
/// Results are basically success/fail.
/// </summary>
public class SaveFileResult : APIResponse
{
    /// <summary>
    /// Set when the save was cancelled rather than failed.
    /// </summary>
    [JsonInclude] public bool Cancelled;
    [JsonInclude] public string? FileName;

    [JsonConstructor]
    public SaveFileResult()
    {
    }

    /// <summary>
    /// Echoes the name the file was saved under.
    /// </summary>
    public SaveFileResult(string? fileName)
    {
		FileName = fileName;
    }
}

#endregion
