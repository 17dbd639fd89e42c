namespace TORSARIA;

using System;
using System.Text.Json.Serialization;

public class SetPersonPhoto : APIRequest<SetPersonPhotoResult>
{
   /// <summary>
   /// Person (rider) whose photo to update
   /// </summary>
   [JsonInclude] public PrimaryKey			Key;
   /// <summary>
   /// Non-nullable, so DateTime.MinValue is sent unless it is set.
   /// </summary>
   [JsonInclude] public DateTime			PhotoDate;
   [JsonInclude] public string?				PhotoType;
   /// <summary>
   /// Sent as base64 text. It may be null.
   /// </summary>
   [JsonInclude] public byte[]?				Photo;

   /// <summary>
   /// Constructor
   /// </summary>
   /// <param name="key">Key of rider to update</param>
    public SetPersonPhoto(PrimaryKey key)
    {
		// Only the key is set. PhotoDate, PhotoType and Photo must be assigned before sending.
		Key				= key;
    }

   /// <summary>
   /// API URI for this request
   /// </summary>
	public override string APIUri => "SetPersonPhoto";
}

/// <summary>
/// Results for set person photo comand
/// </summary>
public class SetPersonPhotoResult : APIResponse
{
	/// <summary>
	/// Key of the person the new photo belongs to.
	/// </summary>
	[JsonInclude] public PrimaryKey			PersonKey;
	/// <summary>
	/// Key of the newly stored photo.
	/// </summary>
	[JsonInclude] public PrimaryKey			PhotoKey;

   /// <summary>
   /// Default constructor
   /// </summary>
   [JsonConstructor]
	public SetPersonPhotoResult()
	{
	}

   /// <summary>
   /// Normal creation for result
   /// </summary>
   /// <param name="inPersonKey"></param>
   /// <param name="inPhotoKey"></param>
   public SetPersonPhotoResult(PrimaryKey inPersonKey, PrimaryKey inPhotoKey)
    {
		// Returns both keys so the caller can link the new photo.
		PersonKey	= inPersonKey;
		PhotoKey    = inPhotoKey;
	}
}
