/*
 * Request for the skills tied to a key, sent to the CA/GetSkills path.
 */
using System.Text.Json.Serialization;

namespace TORSARIA {
    public class GetSkills : APIRequest<GetSkillsResult> {

        [JsonInclude]
        public PrimaryKey Key;

        public GetSkills() {

        }
        public override string APIUri => "CA/GetSkills";
    }
}
