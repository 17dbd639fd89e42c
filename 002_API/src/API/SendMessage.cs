using System;
using System.Text.Json.Serialization;
using TORSARIA.App;
using static TORSARIA.App.APIMessage;

namespace TORSARIA;


public class SendMessage : APIRequest<SendMessageResponse>
{
    #region Public members

    #region Request fields

    /// <summary>
    /// The message to be sent
    /// </summary>
    [JsonInclude] public APIMessage Message { get; set; }

    /// <summary>
    /// Recipient options for this message
    /// </summary>
	[JsonInclude] public ERecipOptions RecipOptions { get; set; }

    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// Parameterless so the request can be deserialized. Message stays unset and RecipOptions is
    /// None.
    /// </summary>
    public SendMessage()
	{
	}

	public SendMessage(APIMessage message, ERecipOptions inRecipOptions)
    {
		Message = message;
		RecipOptions = inRecipOptions;
	}

	public override string APIUri => "SendMessage";


	/// <summary>
	/// Bit flags combine with |. For example, DoNotSendEmail | CheckIn is 5.
	/// </summary>
	[Flags]
	public enum ERecipOptions
	{
		/// <summary>
		/// 0 is the default when RecipOptions is never set.
		/// </summary>
		None = 0,
		/// <summary>
		/// Do not send an email or push notification to the intended recipient.  (Also won't respond with any pending messages, just accept this one.)
		/// </summary>
		DoNotSendEmail = 1,

		/// <summary>
		/// Is a check-in request
		/// </summary>
		CheckInRequest = 2,

		/// <summary>
		/// This is a check-in (setting status to Reserved)
		/// </summary>
		CheckIn = 4,
	}

	#endregion

}

public class SendMessageResponse : APIResponse
{
	#region Public Members

	/// <summary>
	/// Key of the message that was sent
	/// </summary>
	[JsonInclude] public PrimaryKey Key { get; set; }

    #endregion

    /// <summary>
    /// Constructor for deserialization
    /// </summary>
    [JsonConstructor]
	public SendMessageResponse()
	{
	}

	/// <summary>
	/// Carries the key of the stored message back to the sender.
	/// </summary>
	public SendMessageResponse(PrimaryKey inKey)
    {
		Key = inKey;
	}
}
