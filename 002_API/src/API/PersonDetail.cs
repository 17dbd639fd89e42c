/*
 * Sends one person key to the PersonDetail controller and receives PersonDetailResult. The result
 * holds the person's name parts plus separate lists of addresses, phone numbers, email addresses
 * and licenses. Each list entry is a small class with a description and its own values. Every
 * field in these classes is a nullable string, except a license's expiry, which is a nullable
 * date. All members are plain data, with no logic beyond the constructors.
 */
namespace TORSARIA;

using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

public class PersonDetail : APIRequest<PersonDetailResult>
{
	[JsonInclude] public PrimaryKey Key;

	public PersonDetail(PrimaryKey key)
    {
		Key = key;
    }

	public override string APIUri => "PersonDetail";
}

public class PersonDetailResult : APIResponse
{
	#region Private members

	#endregion

	#region Public members

	[JsonInclude] public PrimaryKey PersonKey;
	[JsonInclude] public string?	FirstName;
	[JsonInclude] public string?	MiddleName;
	[JsonInclude] public string?	LastName;
	[JsonInclude] public string?	Suffix;

	/// <summary>
	/// Both constructors leave these four lists null rather than empty, so readers must check for
	/// null before iterating.
	/// </summary>
	[JsonInclude] public List<Address>?		Addresses;
	[JsonInclude] public List<PhoneNum>?	PhoneNums;
	[JsonInclude] public List<EmailAddr>?	EmailAddrs;
	[JsonInclude] public List<License>?		Licenses;


	#endregion

	#region Structures

	/// <summary>
	/// Address information
	/// </summary>
	public class Address
    {
		public string? Descr    { get; set; }
		public string? Street   { get; set; }
		public string? City     { get; set; }
		public string? State    { get; set; }
		public string? Zipcode  { get; set; }
		public string? Country  { get; set; }
    }

	/// <summary>
	/// Phone information
	/// </summary>
	public class PhoneNum
    {
		public string? Descr        { get; set; }
		public string? PhoneNumber  { get; set; }
		public string? Ext          { get; set; }
    }

	/// <summary>
	/// Email information
	/// </summary>
	public class EmailAddr
    {
		public string? Descr        { get; set; }
		public string? Address      { get; set; }
    }

	/// <summary>
	/// License information 
	/// </summary>
	public class License
	{
		public string?		Descr	{ get; set; }
		public string?		Num1	{ get; set; }
		public string?		Num2	{ get; set; }
		public DateTime?	Exp		{ get; set; }
    }


    #endregion

    [JsonConstructor]
	public PersonDetailResult()
	{
	}

	/// <summary>
	/// Only PersonKey is set here; the names and all four lists keep their null defaults until
	/// assigned.
	/// </summary>
	public PersonDetailResult(PrimaryKey inPersonKey)
    {
		PersonKey		= inPersonKey;
	}
}
