/*
 * Request naming a test series and its examiner, sent to the CheckInForExam path and answered with
 * CheckInForExamResult.
 */
using System.Text.Json.Serialization;

namespace TORSARIA {
    /// <summary>
    /// Sets the time that a test begins.
    /// </summary>
    public class CheckInForExam : APIRequest<CheckInForExamResult> {

        [JsonInclude]
        public PrimaryKey TestSeriesKey;

        [JsonInclude]
        public PrimaryKey ExaminerKey;

        public CheckInForExam(PrimaryKey testSeriesKey) {
            this.TestSeriesKey = testSeriesKey;
        }
        public override string APIUri => "CheckInForExam";
    }
}
