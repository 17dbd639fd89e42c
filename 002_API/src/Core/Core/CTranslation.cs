/*
 * Stores one language's text for a translatable item, together with its key and changed and
 * deleted flags. Entries that already have a key are plain CTranslation objects, and their key
 * must be non-null. Entries not yet stored are CNewTranslation objects, which carry no key but
 * hold an owner kind, an optional owner key and a tag, and report New as true. The static helpers
 * search a list by language, create new entries and append them, and clone entries while keeping
 * the subclass.
 */
using System;
using System.Collections.Generic;

namespace TORSARIA {

	/// <summary>
	/// allow the language translation to be associated with a Permit object
	/// </summary>
	public class CTranslation {

		protected PrimaryKey	mTranslationKey;
		protected CLang			mLanguage;
		protected string		mTranslation;

		/// <summary>
		/// Set to true by the Translation setter; nothing here sets it back to false.
		/// </summary>
		protected bool			mChanged;
        protected bool			mDeleted;

        /// <summary>
        /// Copies the field values; the CLang reference is shared with the source.
        /// </summary>
        protected CTranslation( CTranslation inTrans ) {
			mTranslationKey = inTrans.mTranslationKey;
            mTranslation	= inTrans.mTranslation;
			mLanguage		= inTrans.mLanguage;
            mChanged		= inTrans.mChanged;
            mDeleted		= inTrans.mDeleted;
        }

        /// <summary>
        /// Used only by CNewTranslation; it leaves the key null to mark an entry that has not been
        /// stored yet.
        /// </summary>
        protected CTranslation( CLang inLanguage, string inTranslation ) {
			mTranslationKey = null;
            mLanguage		= inLanguage;
            mTranslation	= inTranslation;
        }

        /// <summary>
        /// Throws when the key is null, so a plain CTranslation built here always has a key;
        /// entries without one have to come from NewTranslation.
        /// </summary>
        public CTranslation( CLang inLanguage, string inTranslation, PrimaryKey inTranslationKey ) {
		
			if ( inTranslationKey == null )
				throw new Exception( "TranslationKey cannot be null" );
		
			mTranslationKey = inTranslationKey;
            mLanguage		= inLanguage;
            mTranslation	= inTranslation;
        }

		public static CTranslation NewTranslation( CLang inLanguage, string inTranslation, 
													PrimaryKey.EOwner inOwner, PrimaryKey inOwnerKey, string inTag ) {
			return new CNewTranslation( inLanguage, inTranslation, inOwner, inOwnerKey, inTag );
		}

		public static CTranslation NewTranslation( CLang inLanguage, string inTranslation, 
													PrimaryKey.EOwner inOwner, PrimaryKey inOwnerKey ) {
			return new CNewTranslation( inLanguage, inTranslation, inOwner, inOwnerKey, null );
		}

		public static CTranslation NewTranslation( CLang inLanguage, string inTranslation,
													PrimaryKey.EOwner inOwner, string inTag ) {
			return new CNewTranslation( inLanguage, inTranslation, inOwner, null, inTag );
		}

		/// <summary>
		/// Linear search that returns the first entry whose Language equals inLanguage under
		/// CLang's == operator. It returns null for a null list or when nothing matches.
		/// </summary>
		public static CTranslation FindTranslation( List<CTranslation> inTranslations, CLang inLanguage ) {
			if ( inTranslations == null )
				return null;

			foreach( CTranslation trans in inTranslations ) {

				if ( trans.Language == inLanguage )
					return trans;
			}

			return null;
		}

		/// <summary>
		/// Returns an existing entry for the language if there is one. Otherwise it creates a
		/// CNewTranslation with empty text, appends it to the list when the list is not null, and
		/// returns it; with a null list the new entry is returned but stored nowhere.
		/// </summary>
		public static CTranslation FindOrCreateTranslation( List<CTranslation> inTranslations, CLang inLanguage,
													PrimaryKey.EOwner inOwner, PrimaryKey inOwnerKey, string inTag ) {
			CTranslation trans = FindTranslation( inTranslations, inLanguage );

			if ( trans != null )
				return trans;

			trans = new CNewTranslation( inLanguage, "", inOwner, inOwnerKey, inTag );

			if ( inTranslations != null )
				inTranslations.Add( trans );

			return trans;
		}

		public static CTranslation FindOrCreateTranslation( List<CTranslation> inTranslations, CLang inLanguage,
													PrimaryKey.EOwner inOwner, PrimaryKey inOwnerKey ) {
			return FindOrCreateTranslation( inTranslations, inLanguage, inOwner, inOwnerKey, null );
		}

		/// <summary>
		/// Same as the overload above, except that the new entry has no owner key and is identified
		/// only by owner kind and tag.
		/// </summary>
		public static CTranslation FindOrCreateTranslation( List<CTranslation> inTranslations, CLang inLanguage,
													PrimaryKey.EOwner inOwner, string inTag ) {
			CTranslation trans = FindTranslation( inTranslations, inLanguage );
			
			if ( trans != null )
				return trans;
 
			trans = new CNewTranslation( inLanguage, "", inOwner, null, inTag );
			
			if ( inTranslations != null )
				inTranslations.Add( trans );
			
			return trans;
		}

		/// <summary>
		/// Returns the raw text, which may be null.
		/// </summary>
		public override string ToString() {
            return mTranslation;
        }

		public PrimaryKey TranslationKey {
			get => mTranslationKey;
		}

        public CLang Language {
            get => mLanguage;
        }

        /// <summary>
        /// Any assignment sets Changed, even if the value is the same as before.
        /// </summary>
        public string Translation {
            get => mTranslation;
			set {
					mTranslation	= value;
					Changed			= true;
				}
        }

		public virtual bool New {
			get {
				return false;
			}
		}

		public bool Changed {
			get => mChanged;
			private set => mChanged = value;
		}

        public bool Deleted {
			get => mDeleted;
            set => mDeleted = value;
        }

		/// <summary>
		/// Checks the runtime type so that a clone of a CNewTranslation keeps its owner data and
		/// still reports New as true.
		/// </summary>
		public static CTranslation Clone( CTranslation inTrans ) {

			if ( inTrans is CNewTranslation newTrans )
				return CNewTranslation.Clone( newTrans );

			return new CTranslation( inTrans );
		}

		/// <summary>
		/// Returns null for a null list; otherwise it builds a new list of cloned entries of the
		/// same length.
		/// </summary>
		public static List<CTranslation> Clone( List<CTranslation> inList ) {
			if ( inList == null )
				return null;

			List<CTranslation> clone = new List<CTranslation>( inList.Count );

			foreach( CTranslation trans in inList ) {

				clone.Add( Clone( trans ) );
			}

			return clone;
		}
	}

	/// <summary>
	/// Special subclass indicating a new translation
	/// </summary>
	public class CNewTranslation : CTranslation {
		PrimaryKey.EOwner	mOwner;
		PrimaryKey			mOwnerKey;
		string				mTag;

		protected CNewTranslation( CNewTranslation inTrans ) : base(inTrans) {
			mOwner		= inTrans.mOwner;
			mOwnerKey	= inTrans.mOwnerKey;
			mTag		= inTrans.mTag;
		}

		/// <summary>
		/// The base constructor already sets the language and text and leaves the key null; owner
		/// kind, owner key and tag are stored only here.
		/// </summary>
		public CNewTranslation(CLang inLanguage, string inTranslation, PrimaryKey.EOwner inOwner, PrimaryKey inOwnerKey, string inTag) : base( inLanguage, inTranslation ) {
			mLanguage	= inLanguage;
			mTranslation= inTranslation;
			mOwner		= inOwner;
			mOwnerKey	= inOwnerKey;
			mTag		= inTag;
		}

		public override bool New {
			get => true;
		}
		
		/// <summary>
		/// Settable, so an entry created with a null owner key can get one later.
		/// </summary>
		public PrimaryKey OwnerKey {
			get => mOwnerKey;
			set => mOwnerKey = value;
		}

		public static CNewTranslation Clone( CNewTranslation inTrans ) {
			return new CNewTranslation( inTrans );
		}
	}
}
