/*
 * Request for one user account by key, sent to CA/GetUserAccount. The key comes from the
 * constructor.
 */
using System.Text.Json.Serialization;

namespace TORSARIA {
    public class GetUserAccount : APIRequest<GetUserAccountResult> {

        [JsonInclude]
        public PrimaryKey Key { get; set; }

        public GetUserAccount(PrimaryKey key) {
            this.Key = key;
        }

        public override string APIUri => "CA/GetUserAccount";
    }
}
