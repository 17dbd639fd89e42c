/*
 * Requests a photo of a person, identified by person key and optionally by a target date or a
 * photo key.
 */
using System;
using System.Text.Json.Serialization;

namespace TORSARIA {
	public class GetPersonPhoto : APIRequest<GetPersonPhotoResult> {

		[JsonInclude]
		public PrimaryKey PersonKey;

		[JsonInclude]
		public DateTime? TargetDate;

		[JsonInclude]
		public PrimaryKey PhotoKey;


		public GetPersonPhoto(){
		}

		public override string APIUri => "GetPersonPhoto";

	}
}
