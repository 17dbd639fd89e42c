/*
 * Request for the examiners available to check in a given test series at a given location. Both
 * keys come from the constructor, and it targets the ExaminerListForCheckin path.
 */
using System.Text.Json.Serialization;

namespace TORSARIA {
    public class ExaminerListForCheckin : APIRequest<ExaminerListForCheckinResult> {

        [JsonInclude]
        public PrimaryKey TestSeriesKey;

        [JsonInclude]
        public PrimaryKey LocationKey;

        public ExaminerListForCheckin(PrimaryKey testSeriesKey, PrimaryKey locationKey) {
            TestSeriesKey = testSeriesKey;
            LocationKey = locationKey;
        }
        public override string APIUri => "ExaminerListForCheckin";
    }
}
