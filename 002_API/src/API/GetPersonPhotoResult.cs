/*
 * Carries a person's photo in an API response: the image bytes with their key, date and type,
 * tagged with the person's key.
 */
using System;
using System.Text.Json.Serialization;

namespace TORSARIA;

public class GetPersonPhotoResult : APIResponse
{
	[JsonInclude] public PrimaryKey			PersonKey;
	[JsonInclude] public PrimaryKey			PhotoKey;
	[JsonInclude] public DateTime			PhotoDate;
	[JsonInclude] public string				PhotoType;
	[JsonInclude] public byte[]?			Photo;

	[JsonConstructor]
	public GetPersonPhotoResult()
	{
	}

	public GetPersonPhotoResult(PrimaryKey inPersonKey)
    {
		PersonKey		= inPersonKey;
    }
}
