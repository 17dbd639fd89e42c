/*
 * Runs a scan on the support server group. GetScan starts it, CheckScan and CancelScan send the
 * returned ScanRef back, and all three answer with a GetScanResult.
 */
using System.Text.Json.Serialization;

namespace TORSARIA
{
    public class GetScan : APIRequest<GetScanResult>
    {
        public GetScan()
        {
        }

        public override string APIUri => "GetScan";
        public override APIServerGroup ServerGroup => APIServerGroup.Support;
    }

    public class CheckScan : APIRequest<GetScanResult>
    {
        [JsonInclude] public string ScanRef;

        public CheckScan(string scanRef)
        {
            ScanRef = scanRef;
        }

        public override string APIUri => "CheckScan";
        public override APIServerGroup ServerGroup => APIServerGroup.Support;
    }

    public class CancelScan : APIRequest<GetScanResult>
    {
        [JsonInclude] public string ScanRef;

        public CancelScan(string scanRef)
        {
            ScanRef = scanRef;
        }

        public override string APIUri => "CancelScan";
        public override APIServerGroup ServerGroup => APIServerGroup.Support;
    }

    /// <summary>
    /// Carries the scan reference, a cancelled flag, and the file name and bytes of the scanned
    /// file.
    /// </summary>
    public class GetScanResult : APIResponse
    {
        [JsonInclude] public string ScanRef;
        [JsonInclude] public bool Cancelled;
        [JsonInclude] public string FileName;
        [JsonInclude] public byte[] FileData;

        [JsonConstructor]
        public GetScanResult()
        {
        }

        /// <summary>
        /// Sets only the reference; Cancelled stays false and FileName and FileData stay null.
        /// </summary>
        public GetScanResult(string scanRef)
        {
            ScanRef = scanRef;
        }
    }
}
