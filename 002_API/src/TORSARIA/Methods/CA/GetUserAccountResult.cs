/*
 * Response to GetUserAccount carrying the account data, or on failure a message and
 * UserData.EError flags. The parameterless constructor is the one used for JSON.
 */
using System.Text.Json.Serialization;

namespace TORSARIA {
    public class GetUserAccountResult : APIResponse {
        [JsonInclude]
        public UserData UserData { get; set; }

        [JsonInclude]
        public string ErrorMessage { get; set; }

        [JsonInclude]
        public UserData.EError ErrorCode { get; set; }

        [JsonConstructor]
        public GetUserAccountResult() {

        }

        public GetUserAccountResult(UserData userData) {
            this.UserData = userData;
        }
    }
}
