/*
 * Check-in request for a test series, sent to the CheckIn path. It carries examinee, examiner and
 * payment keys, plus raw photo and ID bytes with the photo's date and type. The constructor sets
 * only the series key; the other fields are assigned afterwards.
 */
using System;
using System.Text.Json.Serialization;

namespace TORSARIA {
    public class CheckIn : APIRequest<CheckInResult> {

        [JsonInclude]
        public PrimaryKey TestSeriesKey;

        [JsonInclude]
        public PrimaryKey ExamineeKey;

        [JsonInclude]
        public PrimaryKey ExaminerKey;

        [JsonInclude]
        public PrimaryKey PaymentKey;

        [JsonInclude]
        public DateTime PhotoDate;

        [JsonInclude]
        public String PhotoType;

        [JsonInclude]
        public Byte[] Photo;

        [JsonInclude]
        public Byte[] ID;

        public CheckIn(PrimaryKey testSeriesKey) {
            TestSeriesKey = testSeriesKey;
        }
        public override string APIUri => "CheckIn";
    }
}
