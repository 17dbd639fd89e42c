/*
 * Requests the contacts for one key and returns them as a list of Contact entries that sort by
 * display name.
 */
using System;
using System.Text.Json.Serialization;
using System.Collections.Generic;

namespace TORSARIA {

	public class GetContacts : APIRequest<GetContactsResult> {

		[ JsonInclude ]
		public PrimaryKey Key;

		public GetContacts(){
		}

		public GetContacts( PrimaryKey inKey ){
			Key = inKey;
		}

		public override string APIUri => "GetContacts";

	}

	public class GetContactsResult : APIResponse {

		public class Contact : IComparable<Contact> {

			public Contact(){
			}

			public PrimaryKey Key {
				get;
				set;
			}
			public bool Default {
				get;
				set;
			}
			public string Title {
				get;
				set;
			}
			[ JsonIgnore]
			public string DisplayName {
				// Computed on first read and cached in _DisplayName, so later changes to the name
				// properties are not reflected. If LName is null the value is Title, or "" when
				// Title is also null; otherwise it is FName and LName joined by a space, which
				// gives " Smith" when only LName is set.
				get {
					if ( _DisplayName == null ){

						if ( LName == null )
							_DisplayName = Title ?? "";
						else
							_DisplayName = $"{FName} {LName}";
					}

					return _DisplayName;
				}
			}
			public string FName {
				get;
				set;
			}
			public string LName {
				get;
				set;
			}

			/// <summary>
			/// Uses string.CompareTo, a culture-sensitive comparison, on the cached display names;
			/// a null other throws.
			/// </summary>
			public int CompareTo( Contact other ) {
				return DisplayName.CompareTo( other.DisplayName );
			}

			[ JsonIgnore]
			private string _DisplayName;
		} //Contact

		[ JsonInclude ]
		public List<Contact> Contacts;

		[JsonConstructor]
		public GetContactsResult() {
			Contacts = new List<Contact>();
		}
	}

}
