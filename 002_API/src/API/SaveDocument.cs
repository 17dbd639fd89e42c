/*
 * Sends a DocumentDef to be saved and receives the key under which it was stored.
 */
using System.Text.Json.Serialization;

namespace TORSARIA
{
    public class SaveDocument : APIRequest<SaveDocumentResult>
    {
        [JsonInclude] public DocumentDef DocumentDef;

        /// <summary>
        /// The caller's instance is sent without copying.
        /// </summary>
        public SaveDocument(DocumentDef documentDef)
        {
            this.DocumentDef = documentDef;
        }

        public override string APIUri => "SaveDocument";
    }

    public class SaveDocumentResult : APIResponse
    {
        [JsonInclude] public PrimaryKey DocumentKey;

        [JsonConstructor]
        public SaveDocumentResult()
        {
        }

        public SaveDocumentResult(PrimaryKey documentKey)
        {
            DocumentKey = documentKey;
        }
    }
}
