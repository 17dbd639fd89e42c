/*
 * Request that sends a full UserData record to CA/RegisterNewUser to create an account.
 */
using System.Text.Json.Serialization;

namespace TORSARIA {
    public class RegisterNewUser : APIRequest<RegisterNewUserResult> {
        [JsonInclude]
        public UserData User { get; set; }

        public RegisterNewUser() {

        }
        public override string APIUri => "CA/RegisterNewUser";
    }
}
