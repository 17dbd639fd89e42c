/*
 * Response to RegisterNewUser carrying the new key, or an error message with EError flags. Each
 * convenience constructor sets one of Key and ErrorMessage and clears the other, so callers can
 * test whichever is non-null.
 */
using System.Text.Json.Serialization;

namespace TORSARIA {
    public class RegisterNewUserResult : APIResponse {
        [JsonInclude]
        public PrimaryKey Key { get; set; }

        [JsonInclude]
        public string ErrorMessage { get; set; }

        [JsonInclude]
        public UserData.EError ErrorCode { get; set; }

        [JsonConstructor]
        public RegisterNewUserResult() {

        }

        public RegisterNewUserResult(PrimaryKey key) {
            Key = key;
            ErrorMessage = null;
        }

        public RegisterNewUserResult(string errorMessage) {
            Key = null;
            ErrorMessage = errorMessage;
        }
    }
}
