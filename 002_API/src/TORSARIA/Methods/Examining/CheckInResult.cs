/*
 * Response to CheckIn that echoes the test series key and reports its lock state as a
 * Tests.ELockStatus value.
 */
using System.Text.Json.Serialization;

namespace TORSARIA {
    public class CheckInResult : APIResponse {
        [JsonInclude]
        public PrimaryKey TestSeriesKey;

        [JsonInclude]
        public Tests.ELockStatus Locked;

        [JsonConstructor]
        public CheckInResult() {

        }

        public CheckInResult(PrimaryKey inTestSeriesKey) {
            TestSeriesKey = inTestSeriesKey;
        }
    }
}
