using System.Text.Json.Serialization;

namespace TORSARIA;

using TORSARIA.App;
using static TORSARIA.App.APIMessage;

/// <summary>
/// Sends the old status with the new one, so the server can tell which transition is requested.
/// </summary>
public class UpdateMessage : APIRequest<UpdateMessageResponse>
{
    #region Public members

    #region Request fields

    /// <summary>
    /// Key of the message to be updated
    /// </summary>
    [JsonInclude] public PrimaryKey MessageKey { get; set; }

    /// <summary>
    /// Old message status
    /// </summary>
    [JsonInclude] public EStatus OldStatus { get; set; }

    /// <summary>
    /// New message status
    /// </summary>
    [JsonInclude] public EStatus NewStatus { get; set; }

    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// Sets nothing. MessageKey and both statuses keep their defaults unless assigned.
    /// </summary>
    public UpdateMessage()
	{
	}

	public override string APIUri => "UpdateMessage";
	#endregion

}

/// <summary>
/// Echoes the key and the status the message now holds.
/// </summary>
public class UpdateMessageResponse : APIResponse
{
	#region Public Members

    /// <summary>
    /// Key of the message that was updated
    /// </summary>
	[JsonInclude] public PrimaryKey MessageKey { get; set; }

	/// <summary>
	/// New message status
	/// </summary>
	[JsonInclude] public EStatus NewStatus { get; set; }

	#endregion

	#region Methods

	/// <summary>
	/// Constructor for deserialization
	/// </summary>
	[JsonConstructor]
	public UpdateMessageResponse()
	{
	}


    #endregion

}
