using System.Collections.Generic;
using System.Text.Json.Serialization;
using TORSARIA.App;

namespace TORSARIA;


/// <summary>
/// Has no parameterless constructor, so callers must choose the filter explicitly.
/// </summary>
public class GetViolations : APIRequest<GetViolationsResponse>
{
	#region Public members

    #region Request fields

    /// <summary>
    /// Load only violations already assigned to this test
    /// </summary>
	[JsonInclude] public bool AssignedViolations { get; set; }
	#endregion


	#endregion

	#region Methods

	/// <summary>
	/// Constructor
	/// </summary>
	public GetViolations(bool assignedViolations)
    {
        // When false, assigned violations are not the only ones requested.
        AssignedViolations  = assignedViolations;
	}

	public override string APIUri => "GetViolations";
	#endregion

}

/// <summary>
/// Response for violation request
/// </summary>
public class GetViolationsResponse : APIResponse
{
	#region Structures

	/// <summary>
	/// Information about a specific violation
	/// </summary>
	public class Violation
    {
		/// <summary>
		/// Key and description of one violation. Descr may be null.
		/// </summary>
		public PrimaryKey Key	{ get; set; }
		public string? Descr	{ get; set; }
    }

	#endregion

	#region Public Members

	/// <summary>
	/// List of the available violations
	/// </summary>
	[JsonInclude] public List<Violation>? Violations { get; set; }

    #endregion

    /// <summary>
    /// Constructor for deserialization
    /// </summary>
    [JsonConstructor]
	public GetViolationsResponse()
	{
	}
}
