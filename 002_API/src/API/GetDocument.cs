/*
 * Requests one document by its key and returns it wrapped in GetDocumentResult.
 */
using System.Text.Json.Serialization;

namespace TORSARIA
{
    public class GetDocument : APIRequest<GetDocumentResult>
    {
        [JsonInclude] public PrimaryKey DocKey;
        /// <summary>
        /// NewOwner and NewOwner2 are not set by the constructor and stay null unless the caller
        /// assigns them.
        /// </summary>
        [JsonInclude] public PrimaryKey NewOwner;
        [JsonInclude] public PrimaryKey NewOwner2;

        public GetDocument(PrimaryKey docKey)
        {
            DocKey = docKey;
        }

        public override string APIUri => "GetDocument";
    }

	public class GetDocumentResult : APIResponse {
		[ JsonInclude ] public DocumentDef DocumentDef;

		[ JsonConstructor ]
		public GetDocumentResult() { }

		public GetDocumentResult(DocumentDef documentDef) {
			DocumentDef = documentDef;
		}
	}
}
