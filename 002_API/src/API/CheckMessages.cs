/*
 * Builds a CheckMessages request for messages newer than a UTC cutoff, optionally with photos, and
 * receives the matching APIMessage list in CheckMessagesResponse. After construction,
 * AddMessageToLoad appends a message's key to MessageKeys.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using TORSARIA.App;

namespace TORSARIA;


public class CheckMessages : APIRequest<CheckMessagesResponse>
{
	#region Public members

    #region Request fields

	[JsonInclude] public bool loadPhotos { get; set; }
    [JsonInclude] public DateTime earliestDate { get; set; }
    [JsonInclude] public List<PrimaryKey>? MessageKeys { get; set; }

	#endregion

	#endregion

	#region Methods

    /// <summary>
    /// Constructor for de-serialization
    /// </summary>
    [JsonConstructor]
	public CheckMessages()
    {
    }

    public CheckMessages(DateTime? inEarliestDate = null, bool inLoadPhotos = false)
    {
        loadPhotos          = inLoadPhotos;
        if (inEarliestDate == null)
        {
            // With no date given, the cutoff is seven days before the current UTC time.
            earliestDate    = DateTime.UtcNow.AddDays(-7);
        }
        else
        {
			// A supplied date is converted, so earliestDate is always held in UTC.
			earliestDate    = inEarliestDate.Value.ToUniversalTime();
		}
    }

    public void AddMessageToLoad(APIMessage inMessage)
    {
        // Null messages and null keys are skipped, so MessageKeys stays null until a real key
        // arrives.
        if (inMessage?.key == null)
        {
			return;
        }

        if (MessageKeys == null)
        {
            MessageKeys = new List<PrimaryKey>();
        }
		MessageKeys.Add(inMessage.key);
    }

    public override string APIUri => "CheckMessages";
	#endregion

}

public class CheckMessagesResponse : APIResponse
{
    #region Public Members

    [JsonInclude] public List<APIMessage>? Messages { get; set; }

    #endregion

    /// <summary>
    /// Constructor for deserialization
    /// </summary>
    [JsonConstructor]
	public CheckMessagesResponse()
	{
	}
}
