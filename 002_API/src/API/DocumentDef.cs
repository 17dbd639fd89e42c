/*
 * Defines the document record exchanged with the support server and the requests that run an edit
 * session on it. DocumentDef holds keys, owners, file details, lists of templates, receivables,
 * types, quick-list entries and tool elements, and the raw document bytes. All of these are public
 * fields serialized through JsonInclude. Its copy constructor and Merge build new records that
 * share list and byte-array instances with their sources. EditDocument sends a document to the
 * support server group and gets back a DocKey and RefCode in EditDocumentStarted.
 * EditDocumentCheck and EditDocumentCancel send that same pair back and receive an
 * EditDocumentResult.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace TORSARIA {

	/// <summary>
	/// The DocumentDef class is the primary vehicle for passing filling document data between the 
	/// support server and the tool device.
	/// </summary>
	public class DocumentDef {

		[ JsonInclude ]
		public PrimaryKey DocKey;

		[ JsonInclude ]
		public PrimaryKey BaseDocKey;

		[ JsonInclude ]
		public bool Deprecated;

		[ JsonInclude ]
		public PrimaryKey Owner;

		[ JsonInclude ]
		public PrimaryKey Owner2;

		[ JsonInclude ]
		public string Descr;

		[ JsonInclude ]
		public string OwnerName;

		[ JsonInclude ]
		public string FileName;

		[ JsonInclude ]
		public DateTime? FileDate;

		[ JsonInclude ]
		public PrimaryKey UsersKey;

		[ JsonInclude ]
		public PrimaryKey DivisionKey;

		[ JsonInclude ]
		public List<DocTemplate> DocTemplates;

		[ JsonInclude ]
		public PrimaryKey DefReceivableKey;

		[ JsonInclude ]
		public List<Receivable> Receivables;

		[ JsonInclude ]
		public bool Acceptable;

		[ JsonInclude ]
		public PrimaryKey DocTypeKey;

		[ JsonInclude ]
		public List<DocType> DocTypes;

		[ JsonInclude ]
		public List<QuickListItem> QuickList;

		[ JsonInclude ]
		public List<ToolElement> ToolElements;

		[ JsonInclude ]
		public DateTime? Expiration;

		[ JsonInclude ]
		public byte[] DocData;

		[ JsonConstructor ]
		public DocumentDef() {
		}

		/// <summary>
		/// Shallow copy: the five list fields and DocData end up pointing at the same instances as
		/// in baseDoc, so changing a list through the copy also changes the source; a null baseDoc
		/// throws NullReferenceException.
		/// </summary>
		public DocumentDef( DocumentDef baseDoc ) {
			DocKey			= baseDoc.DocKey;
			BaseDocKey		= baseDoc.BaseDocKey;
			Deprecated		= baseDoc.Deprecated;
			Owner			= baseDoc.Owner;
			Owner2			= baseDoc.Owner2;
			Descr			= baseDoc.Descr;
			OwnerName		= baseDoc.OwnerName;
			FileName		= baseDoc.FileName;
			FileDate		= baseDoc.FileDate;
			UsersKey		= baseDoc.UsersKey;
			DivisionKey		= baseDoc.DivisionKey;
			DocTemplates	= baseDoc.DocTemplates;
			DefReceivableKey= baseDoc.DefReceivableKey;
			Receivables		= baseDoc.Receivables;
			Acceptable		= baseDoc.Acceptable;
			DocTypeKey		= baseDoc.DocTypeKey;
			DocTypes		= baseDoc.DocTypes;
			QuickList		= baseDoc.QuickList;
			ToolElements	= baseDoc.ToolElements;
			Expiration		= baseDoc.Expiration;
			DocData			= baseDoc.DocData;
		}

		/// <summary>
		/// Scalar fields come from editedDoc, and each list comes from editedDoc unless it is null,
		/// in which case baseDoc's list is taken. BaseDocKey is baseDoc.DocKey when mergeAsBase is
		/// set, otherwise baseDoc.BaseDocKey. With mergeInPlace, editedDoc itself is changed and
		/// returned. Example: if editedDoc.Receivables is null and baseDoc has three receivables,
		/// the result holds baseDoc's three-item list instance.
		/// </summary>
		public static DocumentDef Merge( DocumentDef editedDoc, DocumentDef baseDoc, bool mergeAsBase = false, bool mergeInPlace = false ) {
			DocumentDef mergedDoc;

			if ( mergeInPlace )
				mergedDoc = editedDoc;
			else {
				// BaseDocKey and the lists are left out here because the assignments below set
				// them for both the in-place and the new-object path.
				mergedDoc = new DocumentDef() {
					DocKey = editedDoc.DocKey,
					Deprecated = editedDoc.Deprecated,
					Owner = editedDoc.Owner,
					Owner2 = editedDoc.Owner2,
					Descr = editedDoc.Descr,
					OwnerName = editedDoc.OwnerName,
					FileName = editedDoc.FileName,
					FileDate = editedDoc.FileDate,
					UsersKey = editedDoc.UsersKey,
					DivisionKey = editedDoc.DivisionKey,
					DefReceivableKey = editedDoc.DefReceivableKey,
					Acceptable = editedDoc.Acceptable,
					DocTypeKey = editedDoc.DocTypeKey,
					Expiration = editedDoc.Expiration,
					DocData = editedDoc.DocData,
				};
			}

			// With mergeAsBase the base document becomes the parent of the result; otherwise the
			// result inherits whatever parent the base already had.
			mergedDoc.BaseDocKey	= mergeAsBase ? baseDoc.DocKey : baseDoc.BaseDocKey;
			// Only null falls back to the base; an empty list from editedDoc is kept, so the
			// result ends up with no templates rather than the base's.
			mergedDoc.DocTemplates	= editedDoc.DocTemplates ?? baseDoc.DocTemplates;
			mergedDoc.Receivables	= editedDoc.Receivables ?? baseDoc.Receivables;
			mergedDoc.DocTypes		= editedDoc.DocTypes ?? baseDoc.DocTypes;
			mergedDoc.QuickList		= editedDoc.QuickList ?? baseDoc.QuickList;
			mergedDoc.ToolElements	= editedDoc.ToolElements ?? baseDoc.ToolElements;
			return mergedDoc;
		}

		/*
			Document Forms
		 */
		public class QuickListItem {
			public PrimaryKey DocKey { get; set; }
			public string Name { get; set; }

			public QuickListItem( PrimaryKey dockey, string name ) {
				DocKey = dockey;
				Name = name;
			}
		}

		/*
			Receivables
		 */
		public class Receivable {
			public PrimaryKey Key { get; set; }
			public PrimaryKey LicTypeKey { get; set; }
			public string Name { get; set; }

			public Receivable( PrimaryKey key, string name, PrimaryKey licTypeKey ) {
				Key = key;
				Name = name;
				LicTypeKey = licTypeKey;
			}
		}

		/*
			Document Types
		 */
		public class DocType {
			public PrimaryKey Key { get; set; }
			public string Name { get; set; }

			public DocType( PrimaryKey key, string name ) {
				Key = key;
				Name = name;
			}
		}

		public class Sig {
			public string Name { get; set; }
			public byte[]? Data { get; set; }
		}
		/// <summary>
		/// A template holds a default flag, a key, a name and the list of fields it places on the
		/// document.
		/// </summary>
		public class DocTemplate {
			/*
				Template
			 */
			public bool IsDefault { get; set; }
			public PrimaryKey Key { get; set; }
			public string Name { get; set; }

			public List<DocField> DocFields { get; set; }
		}

		/// <summary>
		/// Places one field on a page as a rectangle of X, Y, Width and Height, with a default
		/// value and a font name.
		/// </summary>
		public class DocField {
			public int FieldID { get; set; }
			public string FieldName { get; set; }
			public int Page { get; set; }
			public int X { get; set; }
			public int Y { get; set; }
			public int Width { get; set; }
			public int Height { get; set; }
			public string DefValue { get; set; }
			public string Font { get; set; }
		}

		public enum EElementType { eText, eDate }

		/// <summary>
		/// The values are explicit and have gaps, including two negative ones. Any numeric form of
		/// these IDs depends on the exact numbers, so changing one changes what stored or sent
		/// values decode to.
		/// </summary>
		public enum EFieldIDs {
			eText = 0,
			eToday = 1,
			eSignature = 2,
			eUsername = 3,
			eExaminerLic = 4,
			eExamDate = 5,
			eIssueDate = 6,
			eExpiration = 7,
			eExamineeFL = 10,
			eExamineeLF = 11,
			eDOB = 15,
			eSSN = 16,
			eClient = 20,
			eContract = 21,
			eBadgeNum = 30,
			eAddress = 40,
			eStreet = 41,
			eCity = 42,
			eState = 43,
			eZipcode = 44,
			ePhoneNum = 45,
			eHighlight = 99,
			eDocTextStart = 100,
			eContact = -1,
			eFringe = -2
		}


		/// <summary>
		/// The constructor leaves AltItems null; it is created only when the first alternate item
		/// is added.
		/// </summary>
		public class ToolElement {
			public string Title { get; set; }
			public EFieldIDs FieldID { get; set; }
			public EImageHint ImageHint { get; set; }
			public string? Value { get; set; }
			public EElementType ElementType { get; set; }
			public List<AltItem>? AltItems { get; set; }

			public ToolElement(EElementType elementType, string title, EFieldIDs fieldID, string? value, EImageHint imageHint) {
				ElementType = elementType;
				Title = title;
				FieldID = fieldID;
				ImageHint = imageHint;
				Value = value;
			}

			/// <summary>
			/// Creates the list on first use. Duplicate title and value pairs are appended without
			/// any check.
			/// </summary>
			public void AddAlternateItem( string title, string value ) {
				if ( AltItems == null )
					AltItems = new List<AltItem>();

				AltItems.Add( new AltItem( title, value ) );
			}

			public class AltItem {
				public string Title { get; set; }
				public string Value { get; set; }

				public AltItem(string title, string value) {
					Title = title;
					Value = value;
				}
			}
		}

		/// <summary>
		/// These values are implicit, running from 0 to 8 in declaration order, so inserting or
		/// reordering members changes their numbers.
		/// </summary>
		public enum EImageHint {
			eNote,
			eDate,
			eProposal,
			eClient,
			eForward,
			eContact,
			eChecklist,
			eEdit,
			eFolder
		}
	}


    public class EditDocument : APIRequest<EditDocumentStarted>
    {
        [JsonInclude] public DocumentDef DocumentDef;
        [JsonInclude] public bool ApplyTemplates;
        [JsonInclude] public bool AllowScan;

        [JsonConstructor]
        public EditDocument()
        {
        }

        /// <summary>
        /// When newDocument is true, the request gets a copy whose BaseDocKey is the source's
        /// DocKey and whose DocKey is null, and the caller's object keeps its key. For example, a
        /// source with DocKey K is sent with BaseDocKey K and no DocKey. Otherwise the caller's
        /// instance is sent as is.
        /// </summary>
        public EditDocument(DocumentDef documentDef, bool newDocument = false, bool applyTemplates = false, bool allowScan = true)
        {
            ApplyTemplates = applyTemplates;
            AllowScan = allowScan;

            if (newDocument)
            {
                DocumentDef = new DocumentDef(documentDef);
                // This must run before DocKey is cleared on the next line, or BaseDocKey would be
                // null.
                DocumentDef.BaseDocKey = DocumentDef.DocKey;
                DocumentDef.DocKey = null;
            }
            else
                this.DocumentDef = documentDef;
        }

        /// <summary>
        /// The copy loses its DocKey and takes the given owners; unlike the newDocument path,
        /// BaseDocKey keeps the source's own BaseDocKey. Owner2 is null unless passed.
        /// </summary>
        public EditDocument(DocumentDef documentDef, PrimaryKey inOwner, PrimaryKey inOwner2 = null)
        {
            DocumentDef = new DocumentDef(documentDef);
            DocumentDef.DocKey = null;
            DocumentDef.Owner = inOwner;
            DocumentDef.Owner2 = inOwner2;
        }

        public override string APIUri => "EditDocument";
        public override APIServerGroup ServerGroup => APIServerGroup.Support;
    }

    public class EditDocumentStarted : APIResponse
    {
        [JsonInclude] public PrimaryKey DocKey;
        [JsonInclude] public string RefCode;

        [JsonConstructor]
        public EditDocumentStarted()
        {
        }

        public EditDocumentStarted(PrimaryKey docKey, string refCode)
        {
            DocKey = docKey;
            RefCode = refCode;
        }
    }

    /// <summary>
    /// Sends back the DocKey and RefCode from EditDocumentStarted to ask for the state of the edit
    /// session.
    /// </summary>
    public class EditDocumentCheck : APIRequest<EditDocumentResult>
    {
        [JsonInclude] public PrimaryKey DocKey;
        [JsonInclude] public string RefCode;

        public EditDocumentCheck(PrimaryKey docKey, string refCode)
        {
            DocKey = docKey;
            RefCode = refCode;
        }

        public override string APIUri => "EditDocumentCheck";
        public override APIServerGroup ServerGroup => APIServerGroup.Support;
    }

    /// <summary>
    /// NotReady and Cancelled report the session state; the constructor that takes a document
    /// leaves both false.
    /// </summary>
    public class EditDocumentResult : APIResponse
    {
        [JsonInclude] public bool NotReady;
        [JsonInclude] public bool Cancelled;
        [JsonInclude] public DocumentDef DocumentDef;

        [JsonConstructor]
        public EditDocumentResult()
        {
        }

        public EditDocumentResult(DocumentDef documentDef)
        {
            DocumentDef = documentDef;
        }
    }

    /// <summary>
    /// Takes the same DocKey and RefCode pair as EditDocumentCheck and answers with the same result
    /// type.
    /// </summary>
    public class EditDocumentCancel : APIRequest<EditDocumentResult>
    {
        [JsonInclude] public PrimaryKey DocKey;
        [JsonInclude] public string RefCode;

        public EditDocumentCancel(PrimaryKey docKey, string refCode)
        {
            DocKey = docKey;
            RefCode = refCode;
        }

        public override string APIUri => "EditDocumentCancel";
        public override APIServerGroup ServerGroup => APIServerGroup.Support;
    }
}
