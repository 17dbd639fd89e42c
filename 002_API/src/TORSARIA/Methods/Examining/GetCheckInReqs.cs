using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Serialization;

#pragma warning disable CS8618 // Non-nullable field must contain a value.

namespace TORSARIA;

#region Check In Setup
/// <summary>
/// GetCheckInReqs Request - request a list of the test cost and required forms
/// </summary>
public class GetCheckInReqs
    : APIRequest<GetCheckInReqsResult>
{
    /// <summary>
    /// JsonInclude makes System.Text.Json serialise this public field, which it skips by default.
    /// </summary>
    [JsonInclude]
    public PrimaryKey   TestSeriesKey;

    public GetCheckInReqs(PrimaryKey testSeriesKey)
    {
        TestSeriesKey = testSeriesKey;
    }

    #region APIServices test
    /// <summary>
    /// Route name for this request. The generic argument names GetCheckInReqsResult as the reply
    /// type.
    /// </summary>
    public override string APIUri =>
        "GetCheckInReqs";
    #endregion
}

/// <summary>
/// GetCheckInReqsResult - responsed with cost and required forms for a test
/// </summary>
public class GetCheckInReqsResult
    : APIResponse
{
    [JsonInclude]
    public PrimaryKey           TestSeriesKey;              // Test Series ID
    /// <summary>
    /// Nullable, so a missing fee stays null rather than reading as zero.
    /// </summary>
    [JsonInclude]
    public decimal?             Fee;                        // how much the test costs
    [JsonInclude]
    public DocumentDef?         ReleaseForm;                // The form that needs executed
    [JsonInclude]
    public PrimaryKey           ReleaseFormKey;             // PK for the Document that needs to be signed, released etc...
    [JsonInclude]
    public PrimaryKey           LicenseTypeKey;             // PK idenifying which type of license we are doing
    [JsonInclude]
    public PrimaryKey           LicenseKey;                 // PK of the license tables.
    [JsonInclude]
    public string?              LicenseName;                // Name of the licnese we are verifying
    [JsonInclude]
    public string?              LicNum1;                    // License1 Text
    [JsonInclude]
    public string?              LicNum2;                    // License2 Text

    #region Constructors

    [JsonConstructor]
    public GetCheckInReqsResult()
    {
    }
    /// <summary>
    /// Echoes the requested test series key back in the reply.
    /// </summary>
    public GetCheckInReqsResult(PrimaryKey inTestSeriesKey)
    {
        TestSeriesKey = inTestSeriesKey;
    }

    #endregion
}

#endregion
