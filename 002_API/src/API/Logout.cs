using System.Text.Json.Serialization;

namespace TORSARIA {
	/// <summary>
	/// End the session of a logged in user.
	/// </summary>
	public class Logout : APIRequest<LogoutResult> {

		[ JsonInclude ]
		public PrimaryKey Key;

		public Logout() {
		}

		/// <summary>
		/// Deserialization binds the JSON key member to this constructor's key parameter by name.
		/// </summary>
		[ JsonConstructor ]
		public Logout(PrimaryKey key ) {
			Key	= key;
		}

		public override string APIUri => "Logout";
	}

	public class LogoutResult : APIResponse {

		[ JsonInclude ]
		public PrimaryKey Key;

		/// <summary>
		/// Required for subclass JSON serialization
		/// </summary>
		public LogoutResult() {
			//required for subclass JSON deserialization
		}

		/// <summary>
		/// Same binding as the request: key is matched to Key by name.
		/// </summary>
		[ JsonConstructor ]
		public LogoutResult( PrimaryKey key ) {
			Key		= key;
		}
	}
}
