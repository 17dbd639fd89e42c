/*
 * Request that sends a UserData record to CA/UpdateUserAccount, answered with
 * UpdateUserAccountResult.
 */
using System.Text.Json.Serialization;

namespace TORSARIA {
    public class UpdateUserAccount : APIRequest<UpdateUserAccountResult> {
        [JsonInclude]
        public UserData User { get; set; }

        public UpdateUserAccount() {

        }
        public override string APIUri => "CA/UpdateUserAccount";
    }
}
