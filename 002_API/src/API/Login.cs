/*
 * Logs a user in, either by user key or by agency code and username, in both cases with a
 * password. The caller sets the remaining flags and deviceID directly on the fields.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Net;
using System;

namespace TORSARIA {

	/// <summary>
	/// Authenticate a username and password.
	/// </summary>
	public class Login : APIRequest<LoginResult> {

		[ JsonInclude ]
		public string AgencyCode;
		[ JsonInclude ]
		public string Username;

		[ JsonInclude ]
		public PrimaryKey UserKey;

		[ JsonInclude ]
		public string Password;

		[ JsonInclude ]
		public bool useAuthResponse;

		[ JsonInclude ]
		public string deviceID;

		[ JsonInclude ]
		public bool usePPTRegistration;

		public Login() {
		}

		public Login( PrimaryKey userKey, string password ) {
			UserKey	= userKey;
			Password	= password;
		}

		public Login( string agencyCode, string username, string password ) {
			AgencyCode	= agencyCode;
			Username	= username;
			Password	= password;
		}

		public override string APIUri => "Login";

		/// <summary>
		/// The getter always returns 30 seconds. A value that is assigned is handed to the base
		/// property, but this getter never reads it back.
		/// </summary>
		public override TimeSpan? RequestTimeout {
			get => new TimeSpan(0, 0, 30);
			set => base.RequestTimeout = value;
		}
	}

	/// <summary>
	/// LoginResult carries the user's key and name, a login status code, an auth cookie, a device
	/// key and a permission list.
	/// </summary>
	public class LoginResult : APIResponse {

		[ JsonInclude ]
		public PrimaryKey Key;
		[ JsonInclude ]
		public string FirstName;
		[ JsonInclude ]
		public string LastName;
		[ JsonInclude ]
		public HttpStatusCode LoginResultCode;
		[ JsonInclude ]
		public string AuthCookie;
		[ JsonInclude ]
		public PrimaryKey DeviceKey;
		[ JsonInclude ]
		public List<string> Perms { get; set; }

		/// <summary>
		/// Required for subclass JSON serialization
		/// </summary>
		public LoginResult() {
			//required for subclass JSON deserialization
		}

		/// <summary>
		/// JSON deserialization goes through this constructor, so Perms starts as an empty list. It
		/// is then replaced when the JSON carries a Perms value, and AuthCookie and DeviceKey are
		/// filled in afterwards.
		/// </summary>
		[ JsonConstructor ]
		public LoginResult( PrimaryKey key, string firstName, string lastName, HttpStatusCode loginResultCode ) {
			Key				= key;
			FirstName			= firstName;
			LastName		= lastName;
			LoginResultCode	= loginResultCode;
			Perms			= new ();
		}
	}
}
