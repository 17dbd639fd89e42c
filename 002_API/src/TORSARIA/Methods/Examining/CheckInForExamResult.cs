/*
 * Response to CheckInForExam reporting whether check-in succeeded, a failure reason if not, and
 * the check-in time. It echoes the series key passed to the convenience constructor.
 */
using System;
using System.Text.Json.Serialization;

namespace TORSARIA {
    public class CheckInForExamResult : APIResponse {
        [JsonInclude]
        public PrimaryKey TestSeriesKey;

        [JsonInclude]
        public bool CheckedIn;

        [JsonInclude]
        public string FailureReason;

        [JsonInclude]
        public DateTime CheckInTime; // in universal time

        [JsonConstructor]
        public CheckInForExamResult() {

        }

        public CheckInForExamResult(PrimaryKey inTestSeriesKey) {
            TestSeriesKey = inTestSeriesKey;
        }

    }
}
