using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Serialization;

#pragma warning disable CS8618 // Non-nullable field must contain a value.

namespace TORSARIA;

#region Examiner Check In

/// <summary>
/// Lists the examiners available for a test series at check-in.
/// </summary>
public class ExaminerListForCheckinResult
    : APIResponse
{
    // Note: this is a comprehensive list of *mandatory* attributes
    // Any changes here should evaluate the usage within the API source code
    public class Examiner
    {
        ///<remarks>Compound name ('first middle last') of the examiner</remarks>
        public string? Name { get; set; }
        ///<remarks>PK Value from the User.Person.EntityKey</remarks>
        public PrimaryKey Key { get; set; }
    }

    /// <summary>
    /// JsonInclude is needed because System.Text.Json skips public fields by default.
    /// </summary>
    [JsonInclude]
    public PrimaryKey                TestSeriesKey;
    /// <summary>
    /// Left null by both constructors, so null here is distinct from an empty list.
    /// </summary>
    [JsonInclude]
    public List<Examiner>?           Examiners;

    #region Constructors

    [JsonConstructor]
    public ExaminerListForCheckinResult()
    {
    }

    public ExaminerListForCheckinResult(PrimaryKey inTestSeriesKey)
    {
        TestSeriesKey = inTestSeriesKey;
    }
    #endregion

}

#endregion
