/*
 * Asks the support server group to start a new document session; the answer is the same
 * EditDocumentStarted that EditDocument returns.
 */
using System.Text.Json.Serialization;

namespace TORSARIA
{
    public class NewDocument : APIRequest<EditDocumentStarted>
    {
        [JsonInclude] public bool AllowScan;

        [JsonConstructor]
        public NewDocument()
        {
        }

        /// <summary>
        /// A call written as new NewDocument() binds to the parameterless constructor, which leaves
        /// AllowScan false; pass true explicitly to allow scanning.
        /// </summary>
        public NewDocument(bool allowScan = true)
        {
            AllowScan = allowScan;
        }

        public override string APIUri => "NewDocument";
        public override APIServerGroup ServerGroup => APIServerGroup.Support;
    }
}
