using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TORSARIA {
	/// <summary>
	/// Carries no fields of its own beyond what the base request sends.
	/// </summary>
	public class GetLanguages : APIRequest<GetLanguagesResult> {

		public override string APIUri => "GetLanguages";
	}

	public class GetLanguagesResult : APIResponse {
        [ JsonInclude ] public List<CLang> Languages;

		/// <summary>
		/// Required for subclass JSON serialization
		/// </summary>
		[ JsonConstructor ]
		public GetLanguagesResult() {
			//required for subclass JSON deserialization
		}

		/// <summary>
		/// The list is stored as given, not copied.
		/// </summary>
		public GetLanguagesResult( List<CLang> inLanguages ) {
			Languages = inLanguages;
		}
	}
}
