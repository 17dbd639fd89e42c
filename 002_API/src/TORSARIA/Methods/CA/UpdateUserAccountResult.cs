/*
 * Response to UpdateUserAccount with only an error message and EError flags; it carries no account
 * data back.
 */
using TORSARIA;
using System.Text.Json.Serialization;

namespace TORSARIA {
    public class UpdateUserAccountResult : APIResponse {

        [JsonInclude]
        public string ErrorMessage { get; set; }

        [JsonInclude]
        public UserData.EError ErrorCode { get; set; }

        [JsonConstructor]
        public UpdateUserAccountResult() {

        }

        public UpdateUserAccountResult(string errorMessage) {
            ErrorMessage = errorMessage;
        }
    }
}
