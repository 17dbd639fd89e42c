/*
 * Permission names kept as public static strings grouped by area, plus a generic holder pairing a
 * name and access type with a user key that expires five minutes after it is built. Two enums give
 * the access flag and the event class. Nothing here checks a permission; these are values for
 * other code to compare.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Serialization;

#pragma warning disable CS8618 // Non-nullable field must contain a value.

namespace TORSARIA;

#region Permissions

/// <summary>
/// Only a container: all members are static fields or nested types. The strings are static fields
/// rather than const, so they are not compile-time constants and cannot be used as switch case
/// labels or attribute arguments.
/// </summary>
public class Permissions
{
    /// <summary>
    /// The upper-case text is the value other code sees; the field name is only a handle, so
    /// renaming a field keeps the permission while editing the text changes it.
    /// </summary>
    static public string kSuperuser             = "SUPERUSER";

    static public string kLogin                 = "LOGIN";
    static public string kPassword              = "PASSWORD";
    /// <summary>
    /// Five of these texts share the MANAGE prefix, so they stay apart only when the whole string
    /// is compared.
    /// </summary>
    static public string kManageUsers           = "MANAGE USERS";
    static public string kManageDoors           = "MANAGE DOORS";
    static public string kManageNotifications   = "MANAGE NOTIFICATIONS";
    static public string kManageEvents          = "MANAGE EVENTS";
    static public string kReceiveEvents         = "RECEIVE EVENTS";
    static public string kManageServerSettings  = "MANAGE SERVER SETTINGS";

    /// <summary>
    /// Field names and texts do not always match: kDefine_EmpReceivables holds DEFINE RECEIVABLES,
    /// and kDefine_AddrTypes holds ADDRTYPES as one word.
    /// </summary>
    static public string kDefine_Divisions      = "DEFINE DIVISIONS";
    static public string kDefine_TestSuites     = "DEFINE TEST SUITES";
    static public string kDefine_Licenses       = "DEFINE LICENSES";
    static public string kDefine_Skills         = "DEFINE SKILLS";
    static public string kDefine_AddrTypes      = "DEFINE ADDRTYPES";
    static public string kDefine_EmpReceivables = "DEFINE RECEIVABLES";
    static public string kDefine_Firearms       = "DEFINE FIREARMS";
    static public string kDefine_CheckList      = "DEFINE CHECKLIST";
    static public string kDefine_Authorizations = "DEFINE AUTHORIZATIONS";
    static public string kDefine_Offenses       = "DEFINE OFFENSES";

    //////////////////////
    // Incident Reports
    static public string kViewIncidentReports   = "VIEW INCIDENT REPORTS";
    /// <summary>
    /// Each incident-report action is its own string; nothing here makes one imply another.
    /// </summary>
    static public string kCreateIncidentReports = "CREATE INCIDENT REPORTS";
    static public string kCloseIncidentReports  = "CLOSE INCIDENT REPORTS";

    //////////////////////
    // Counsel Statements
    static public string kViewCounselStmts      = "VIEW COUNSEL STATEMENTS";
    /// <summary>
    /// Six separate counsel-statement actions, each a distinct string.
    /// </summary>
    static public string kCreateCounselStmts    = "CREATE COUNSEL STATEMENTS";
    static public string kServeCounselStmts     = "SERVE COUNSEL STATEMENTS";
    static public string kCloseCounselStmts     = "CLOSE COUNSEL STATEMENTS";
    static public string kHideCounselStmts      = "HIDE COUNSEL STATEMENTS";
    static public string kReopenCounselStmts    = "REOPEN COUNSEL STATEMENTS";


	/// <summary>
	/// kEmployee_Transfer holds SET DIVISION, and the rehire, rank and title texts lack the word
	/// EMPLOYEES, so find a right by its text, not by its field name.
	/// </summary>
	static public string kEmployee_View         = "VIEW EMPLOYEES";
	static public string kEmployee_Create       = "CREATE EMPLOYEES";
	static public string kEmployee_Edit         = "EDIT EMPLOYEES";
	static public string kEmployee_Status       = "STATUS EMPLOYEES";
	static public string kEmployee_ForceRehire  = "FORCE REHIRE";
	static public string kEmployee_SetRank      = "SET RANK";
	static public string kEmployee_SetTitle     = "SET TITLE";
	static public string kEmployee_Transfer     = "SET DIVISION";
	static public string kEmployee_EEOC         = "VIEW EEOC/AAP DATA";
	static public string kEmployee_NACHA        = "PROCESS NACHA DATA";
	static public string kEmployee_RandomTests  = "SCHEDULE RANDOM TESTS";

	/// <summary>
	/// Applicants and contractors repeat the view, create, edit and status pattern of the employee
	/// rights.
	/// </summary>
	static public string kApplicants_View       = "VIEW APPLICANTS";
	static public string kApplicants_Create     = "CREATE APPLICANTS";
	static public string kApplicants_Edit       = "EDIT APPLICANTS";
	static public string kApplicants_Status     = "STATUS APPLICANTS";

	static public string kContractors_View      = "VIEW CONTRACTORS";
	static public string kContractors_Create    = "CREATE CONTRACTORS";
	static public string kContractors_Edit      = "EDIT CONTRACTORS";
	static public string kContractors_Status    = "STATUS CONTRACTORS";

	/// <summary>
	/// Clients, contracts and proposals use view, create and edit only, with no status right.
	/// </summary>
	static public string kClient_View           = "VIEW CLIENTS";
	static public string kClient_Create         = "CREATE CLIENTS";
	static public string kClient_Edit           = "EDIT CLIENTS";

	static public string kContract_View         = "VIEW CONTRACTS";
	static public string kContract_Create       = "CREATE CONTRACTS";
	static public string kContract_Edit         = "EDIT CONTRACTS";

	static public string kProposal_View         = "VIEW PROPOSALS";
	static public string kProposal_Create       = "CREATE PROPOSALS";
	static public string kProposal_Edit         = "EDIT PROPOSALS";

	/// <summary>
	/// The vehicle maintenance and fuel texts do not contain EQUIPMENT even though their fields sit
	/// in the equipment group.
	/// </summary>
	static public string kEquipment_View        = "VIEW EQUIPMENT";
	static public string kEquipment_Create      = "CREATE EQUIPMENT";
	static public string kEquipment_Edit        = "EDIT EQUIPMENT";
	static public string kEquipment_CheckIn    = "CHECKIN EQUIPMENT";
	static public string kEquipment_CheckOut   = "CHECKOUT EQUIPMENT";
	static public string kEquipment_Dispose    = "DISPOSE EQUIPMENT";
	static public string kEquipment_Receive    = "RECEIVE EQUIPMENT";
	static public string kEquipment_VehMaint   = "RECORD VEH MAINTENANCE";
	static public string kEquipment_VehFuel    = "RECORD VEH FUEL";

	/// <summary>
	/// Both texts begin with VIEW although their field names do not.
	/// </summary>
	static public string kGuardsman             = "VIEW GUARDSMAN";
	static public string kScheduling            = "VIEW SCHEDULING";

	static public string kPayrates              = "EDIT PAYRATES";

	/// <summary>
	/// kTests_ViewCharges holds VIEW CHARGES without TESTS, while kTests_AllowPassAll begins with
	/// TESTS.
	/// </summary>
	static public string kTests_ViewCharges     = "VIEW CHARGES";
	static public string kTests_UnlockTest      = "UNLOCK TESTS";
	static public string kTests_AllowPassAll    = "TESTS ALLOW PASSALL";

	static public string kBackgroundChecks      = "VIEW BACKGROUNDS";
	static public string kPolygraphs            = "VIEW POLYGRAPHS";
	static public string kPolygraphExaminer     = "POLYGRAPH EXAMINER";
	static public string kEyeDetectClerk        = "EYEDETECT CLERK";
	static public string kPolygraphClerk        = "POLYGRAPH CLERK";
	static public string kPolygraphReviewer     = "POLYGRAPH REVIEWER";
	static public string kPolygraphEnglish      = "POLYGRAPH ENGLISH";
	static public string kPolygraphSpanish      = "POLYGRAPH SPANISH";
	/// <summary>
	/// These two texts differ only after POLYGRAPH ASSIGNED, so a prefix match would confuse them.
	/// </summary>
	static public string kPolygraphAssignedExams= "POLYGRAPH ASSIGNED ONLY";
	static public string kPolygraphAssignedSchd = "POLYGRAPH ASSIGNED SCH";

	static public string kCallCenter            = "VIEW CALLCENTER";
	static public string kAcademy               = "VIEW ACADEMY";
	static public string kBugTracker            = "VIEW BUGTRACKER";

	static public string kAccounting            = "ACCOUNTING";

	static public string kDocs_General          = "DOCUMENTS GENERAL";

	/// <summary>
	/// The text is just GROUPS, shorter than its field name suggests.
	/// </summary>
	static public string kAccessGroups          = "GROUPS";

    /// <summary>
    /// SPerm - used for remote saving of User Permission IDs, supports
    /// caching on the service for 5 minutes.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="N"></typeparam>
    public class SPerm<T,N>
    {
        /// <summary>
        /// Set once by the constructor and exposed only through getters.
        /// </summary>
        protected N     mName;
        protected T     mType;
        /// <summary>
        /// Absolute deadline on the local clock, fixed at construction; reading the entry does not
        /// extend it.
        /// </summary>
        protected DateTime mExpires;

        /// <summary>
        /// Example: an entry built at 10:00:00 gets mExpires 10:05:00.
        /// </summary>
        public SPerm(N inName, T inType, PrimaryKey inUserKey)
        {
            mName       = inName;
            mType       = inType;
            mExpires    = DateTime.Now.AddMinutes(5);
            UserKey     = inUserKey;
        }

        public N    Name
        {
            get { return mName; }
        }
        public T    Type
        {
            get { return mType; }
        }
        public bool Expired
        {
            // Worked out on each read, so the same object turns expired with no call; at exactly
            // 10:05:00 the <= test already gives true for the entry above.
            get { return (mExpires <= DateTime.Now); }
        }

        /// <summary>
        /// Unlike Name and Type, UserKey has a public setter and can change after construction.
        /// </summary>
        public PrimaryKey   UserKey { get; set; }
    }

    /// <summary>
    /// EEventClass - Defines what aspect of permissions are evaluated based upon
    /// what event flags are being set within the record (i.e. client and
    /// client status).
    /// </summary>
    public enum EEventClass
    {
        // event class for receiving employee containing events
        eEmployee,
        // event class for receiving client containing events
        eClient
    }

    /// <summary>
    /// EPermType - Access Rights to a particular function or right
    /// </summary>
    [Flags]
    public enum EPermType
    {
        /// <summary>
        /// With [Flags] and eNone equal to zero, HasFlag(eNone) is true for every value, so test
        /// access with (value &amp; eAllow) != 0.
        /// </summary>
        eNone   = 0,        // no access
        eAllow  = 0x0001    // allow
    }
}
#endregion
