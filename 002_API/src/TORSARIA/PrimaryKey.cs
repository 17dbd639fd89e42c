/*
 * Identifies a record by a numeric Index plus an EOwner tag naming the kind of record, so equal
 * indexes of different kinds stay distinct. Keys are built in one of two ways: from raw column
 * values, data rows or other keys through ComputeIndexFromObject, or from an index and owner given
 * directly for JSON. Equals, GetHashCode and the key-to-key operators use Index and Owner
 * together, while the operators taking an EOwner or a long check only that one part. The static
 * BuildList overloads turn key collections into a parenthesized, comma-separated list of indexes,
 * and OwnerStr gives a readable label for an owner.
 */
using System.Data;
using System.Diagnostics.Contracts;
using System.Text.Json.Serialization;

namespace TORSARIA;

public class PrimaryKey
{
    /// <summary>
    /// Stored as int, and the values are not in declaration order: eActualShift 97, eTestResponse
    /// 95, eCriteriaDep 94, eFringeType 27 and eFringeEnum 351 sit apart from their neighbours.
    /// Give any new member an explicit value and check it against the existing numbers. A new
    /// member also needs its own case in OwnerStr, or it shows as "Unknown".
    /// </summary>
    public enum EOwner : int
    {
        eUnknown = 0,
        eEmployee = 1,
        eClient = 2,
        eContract = 3,
        eSite = 4,
        ePost = 5,
        eShift = 6,
        eAssignment = 7,
        eActualShift = 97,
        eTestSeries = 8,
        eUser = 9,
        eDivision = 10,
        eLMEmp = 11,
        eCallNoteType = 12,
        eProposalVar = 13,
        eProposalType = 14,
        eDoor = 15,
        eCredential = 16,
        eHotListItem = 17,
        eTask = 18,
        ePayment = 19,
        eIncidentReport = 20,
        eCounselingStmt = 21,
        eEquipmentCheckout = 22,
        ePolygraph = 23,
        eSchPolygraph = 24,
        eSchBadge = 25,
        eSchVacancy = 26,
        eFlag = 28,
        eBid = 30,
        eProposal = 31,
        eBugReport = 32,
        ePassword = 33,
        eBugProject = 34,
        eBugModule = 35,
        eTestType = 40,
        eTestQuestion = 41,
        eTestAnswers = 42,
        eTestResult = 43,
        eTestResponse = 95,
        eTestExport = 44,
        eTestExaminer = 45,
        eClassType = 50,
        eClassOffering = 51,
        eClass = 52,
        eStudent = 53,
        eGMContact = 56,
        eContactLink = 57,
        eContact = 58,
        eGroupMember = 59,
        eSkill = 60,
        eLicense = 61,
        eAuthorization = 62,
        eReceivable = 63,
        eGroup = 64,
        eEquipment = 65,
        eCriteria = 66,
        eCriteriaDep = 94,
        eApplicant = 67,
        eFringe = 68,
        eFringeType = 27,
        eFringeEnum = 351,
        ePerson = 69,
        eSchedule = 70,
        eRank = 71,
        eTitle = 72,
        eDocumentType = 73,
        eRandomTestType = 74,
        eBadgeType = 75,
        eChecklistItem = 76,
        eGroupField = 77,
        eBadge = 78,
        eDeduction = 79,
        eDeductionType = 80,
        eDocument = 81,
        eLeave = 82,
        eLicenseType = 83,
        eReceivedItem = 84,
        eSkillType = 85,
        ePayroll = 86,
        ePayrollBatch = 87,
        eBilling = 88,
        eBillingBatch = 89,
        eGroupMemField = 96,
        eEvent = 90,
        eEventCategory = 91,
        eEventTrigger = 92,
        eEventReport = 93,
        eGMOptions = 98,
        eVehicle = 99,
        eTeleTester = 100,
        eEyeDetect = 101,
        eCallCenter = 150,
        eMasterlock = 200,
        eCharge = 201,
        eInvoice = 202,
        eDeposit = 203,
        ePPTAddress = 250,
        ePPTRecip = 251,
        ePPTMessage = 252,
        ePPTReg = 253,
        ePPTViolation = 254,
        eMailMessage = 300,
        eServer = 310,
        eReport = 350,
        eBadgeAuth = 400,
        ePolyAuth = 401,
        eTrackedTest = 402,
        eMyTest = 403,
        eTestLog = 404,
        ePatronMenuItem = 405,
        ePatronMessage = 406,
        eCAItem = 410,
        eNAICS = 411,
        eCAPosition = 412,
        eCAThirdParty = 413,
        eLocationEntry = 414,
        ePhoneNum = 500,
        eEmailAddr = 501,
        eAddress = 502,
        ePhoto = 505,
        eTestCode = 506,
        eTranslation = 550,
        eAuthType = 551,
        eCriteriaField = 552,
        eEventParms = 553,
        eAuthDep = 554,
        eDocTemplate = 555,
        eDocTemplateFld = 556,
        eStringLiteral = 599,
        eVideoRequest = 600,
    }

    /// <summary>
    /// JsonInclude makes System.Text.Json handle these properties even though their setters are
    /// protected. On reading, the JsonConstructor below receives the values by matching its
    /// parameter names index and owner.
    /// </summary>
    [JsonInclude]
    public long Index { get; protected set; }
    [JsonInclude]
    public EOwner Owner { get; protected set; }


    /// <summary>
    /// Leaves Index at 0 and Owner at eUnknown; derived types then set both through the protected
    /// setters or ComputeIndexFromObject.
    /// </summary>
    protected PrimaryKey()
    { }

    /// <summary>
    /// Reads the named column and converts it by the same rules as the object constructor, so a
    /// DBNull cell gives Index 0. A column name the row's table lacks makes the DataRow indexer
    /// throw before any conversion.
    /// </summary>
    public PrimaryKey(DataRow inRow, string inFieldName, EOwner inOwner)
    {
        ComputeIndexFromObject(inRow[inFieldName], inOwner);
    }

    /// <summary>
    /// Used by System.Text.Json when deserializing; it stores both values exactly as given, with no
    /// conversion.
    /// </summary>
    [JsonConstructor]
    public PrimaryKey(long index, EOwner owner)
    {
        Owner = owner;
        Index = index;
    }

    /// <summary>
    /// Accepts only the input types handled in ComputeIndexFromObject; any other type throws.
    /// </summary>
    public PrimaryKey(object inIndex, EOwner inOwner)
    {
        ComputeIndexFromObject(inIndex, inOwner);
    }

    /// <summary>
    /// Shared by the row and object constructors. Owner is assigned before any branch, so every
    /// path that returns keeps the owner passed in, even when Index ends up as 0.
    /// </summary>
    protected void ComputeIndexFromObject(object inIndex, EOwner inOwner)
    {
        Owner = inOwner;
        if (inIndex == null)
        {
            Index = 0;
            return;    // it will be zero on a new item
        }
        // Conversion by input type: long and int are taken as they are, and decimal is truncated
        // toward zero (12.9m gives 12). A DataRow or DataRowView supplies its PK_Index column,
        // another PrimaryKey gives only its Index (its Owner is dropped), and DBNull gives 0.
        // PK_Index must hold a boxed long: an int value there throws InvalidCastException on the
        // unboxing cast.
        if (inIndex is long l)
            Index =l;
        else if (inIndex is int i)    // probably an ID column
            Index = i;
        else
        if (inIndex is string s)
        {
            // long.Parse throws FormatException for text such as "abc" and OverflowException for
            // numbers beyond the long range, so "42" gives 42 but bad text aborts the constructor.
            Index = long.Parse(s);
            return;
        }
        else if (inIndex is decimal)
            Index = (long)(decimal)inIndex;
        else if (inIndex is DataRow r1)
            Index = (long) r1["PK_Index"];
        else if (inIndex is DataRowView r2)
            Index = (long) r2.Row["PK_Index"];
        else if (inIndex is DBNull)
            Index = 0;
        else if (inIndex is PrimaryKey key)
            Index = key.Index;
        else
            throw new Exception("PrimaryKey - Invalid format");
    }

    /// <summary>
    /// Checks only the kind of record and ignores Index. It gives the same result as key == owner,
    /// except that it cannot be called on a null key.
    /// </summary>
    public bool Is(EOwner inOwner)
    {
        return Owner == inOwner;
    }

    /// <summary>
    /// A non-PrimaryKey argument becomes null through the as cast, so it compares unequal to this
    /// non-null key. The call goes to the key-to-key operator, which compares Index and Owner.
    /// </summary>
    public override bool Equals(object obj)
    {
        return this == (obj as PrimaryKey);
    }

    /// <summary>
    /// Combines the same two fields that Equals compares, so keys used in dictionaries or hash sets
    /// match by value. If a derived type changes Index or Owner after a key is inserted, that key
    /// can no longer be found.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(Index, Owner);
    }

    /// <summary>
    /// For example, index 15 with eSite gives "15 | Site".
    /// </summary>
    public override string ToString()
    {
        return $"{Index} | {OwnerStr(Owner)}";
    }

    /// <summary>
    /// Maps an owner to a display label; any value without a case, including eUnknown and integers
    /// cast to EOwner that match no member, returns "Unknown".
    /// </summary>
    public static string OwnerStr(EOwner inOwner)
    {
        switch(inOwner)
        {
            case EOwner.eApplicant:
                return "Applicant";
            case EOwner.eAssignment:
                return "Assignment";
            case EOwner.eActualShift:
                return "Actual Shift";
            case EOwner.eAuthorization:
                return "Authorization";
            case EOwner.eAuthType :
                return "Authorization Type";
            case EOwner.eAuthDep:
                return "Authorization Dep";
            case EOwner.eAddress:
                return "Address";
            case EOwner.eBadge:
                return "Badge";
            case EOwner.eBadgeAuth:
                return "Badge Authorization";
            case EOwner.eBadgeType:
                return "Badge Type";
            case EOwner.eBid:
                return "Bid";
            case EOwner.eBilling:
                return "Billing";
            case EOwner.eBillingBatch:
                return "Billing Batch";
            case EOwner.eBugProject:
                return "Bug Report Project";
            case EOwner.eBugModule:
                return "Bug Report Module";
            case EOwner.eBugReport:
                return "Bug Report";
            case EOwner.eCallCenter:
                return "CallCenter";
            case EOwner.eCallNoteType:
                return "CallNote Type";
            case EOwner.eCAItem:
                return "ClearedApplicants Item";
            case EOwner.eCAPosition:
                return "ClearedApplicants Position";
            case EOwner.eCAThirdParty:
                return "CLearedApplicants Third Party Service";
            case EOwner.eContact:
                return "Contact";
            case EOwner.eContactLink:
                return "Contact Link";
            case EOwner.eContract:
                return "Contract";
            case EOwner.eCounselingStmt :
                return "Counseling Statement";
            case EOwner.eCriteria:
                return "Criteria";
            case EOwner.eCriteriaDep:
                return "Criteria Dep";
            case EOwner.eCriteriaField:
                return "Criteria Field";
            case EOwner.eCredential:
                return "Credential";
            case EOwner.eChecklistItem:
                return "Checklist Item";
            case EOwner.eClass:
                return "Class";
            case EOwner.eClassOffering :
                return "Class Offering";
            case EOwner.eClassType:
                return "Class Type";
            case EOwner.eClient:
                return "Client";
            case EOwner.eCharge:
                return "Charge";
            case EOwner.eDeduction:
                return "Deduction";
            case EOwner.eDeductionType:
                return "DeductionType";
            case EOwner.eDeposit:
                return "Deposit";
            case EOwner.eDivision:
                return "Division";
            case EOwner.eDocTemplate:
                return "Document Template";
            case EOwner.eDocTemplateFld:
                return "Document Template Field";
            case EOwner.eDocument:
                return "Document";
            case EOwner.eDocumentType:
                return "Document Type";
            case EOwner.eDoor:
                return "Door";
            case EOwner.eEmployee:
                return "Employee";
            case EOwner.eEmailAddr:
                return "Email Address";
            case EOwner.eEquipment:
                return "Equipment";
            case EOwner.eEquipmentCheckout:
                return "Equipment Checkout";
            case EOwner.eEvent:
                return "Event";
            case EOwner.eEventCategory:
                return "Event Category";
            case EOwner.eEventParms:
                return "Event Parameters";
            case EOwner.eEventReport:
                return "Internal Report";
            case EOwner.eEventTrigger:
                return "Event Trigger";
            case EOwner.eEyeDetect:
                return "EyeDetect";
            case EOwner.eFlag:
                return "Flag";
            case EOwner.eFringe:
                return "Fringe";
            case EOwner.eFringeEnum:
                return "Fringe Enum";
            case EOwner.eFringeType:
                return "Fringe Type";
            case EOwner.eGMContact:
                return "Contact GM";
            case EOwner.eGMOptions:
                return "Client Login Options";
            case EOwner.eGroup:
                return "Group";
            case EOwner.eGroupField:
                return "Group Field";
            case EOwner.eGroupMember:
                return "Group Member";
            case EOwner.eGroupMemField:
                return "Group Member Field";
            case EOwner.eHotListItem:
                return "Hot list Item";
            case EOwner.eIncidentReport:
                return "Incident Report";
            case EOwner.eInvoice:
                return "Invoice";
            case EOwner.eLeave:
                return "Leave";
            case EOwner.eLicense:
                return "License";
            case EOwner.eLicenseType:
                return "License Type";
            case EOwner.eLMEmp:
                return "License Manager Entry";
            case EOwner.eLocationEntry:
                return "Location Entry";
            case EOwner.eMailMessage:
                return "Mail Message";
            case EOwner.eMasterlock:
                return "Masterlock";
            case EOwner.eMyTest:
                return "MyTest";
            case EOwner.eNAICS:
                return "NAICS Code";
            case EOwner.ePassword :
                return "Password";
            case EOwner.ePatronMenuItem:
                return "Patron Menu Item";
            case EOwner.ePatronMessage:
                return "Patron Message";
            case EOwner.ePayment :
                return "Payment";
            case EOwner.ePayroll :
                return "Payroll";
            case EOwner.ePayrollBatch :
                return "Payroll Batch";
            case EOwner.ePerson :
                return "Person";
            case EOwner.ePhoneNum:
                return "Phone Number";
            case EOwner.ePolygraph:
                return "Polygraph";
            case EOwner.ePolyAuth:
                return "Polygraph Authorization";
            case EOwner.ePhoto:
                return "Photo";
            case EOwner.ePPTAddress:
                return "PPT Address";
            case EOwner.ePPTMessage:
                return "PPT Message";
            case EOwner.ePPTRecip:
                return "PPT Recipient";
            case EOwner.ePPTReg:
                return "PPT Registered Device";
            case EOwner.ePPTViolation:
                return "PPT Violation";
            case EOwner.eProposal:
                return "Proposal";
            case EOwner.eProposalType  :
                return "Proposal Type";
            case EOwner.eProposalVar :
                return "Proposal Variable";
            case EOwner.ePost:
                return "Post";
            case EOwner.eRandomTestType:
                return "Random Test Type";
            case EOwner.eReceivable:
                return "Receivable";
            case EOwner.eRank :
                return "Rank";
            case EOwner.eReceivedItem:
                return "Received Item";
            case EOwner.eReport:
                return "Report File";
            case EOwner.eSchedule:
                return "Schedule";
            case EOwner.eSchPolygraph:
                return "Scheduled Polygraph";
            case EOwner.eSchBadge:
                return "Scheduled Badge";
            case EOwner.eSchVacancy:
                return "Schedule Vacancy";
            case EOwner.eServer:
                return "Server";
            case EOwner.eShift:
                return "Shift";
            case EOwner.eSite :
                return "Site";
            case EOwner.eSkill:
                return "Skill";
            case EOwner.eSkillType:
                return "Skill Type";
            case EOwner.eStringLiteral:
                return "String Literal";
            case EOwner.eStudent:
                return "Student";
            case EOwner.eTeleTester:
                return "TeleTester";
            case EOwner.eTestLog:
                return "Test Log";
            case EOwner.eTask:
                return "Task";
            case EOwner.eTestCode:
                return "Test Code";
            case EOwner.eTestType:
                return "Test Type";
            case EOwner.eTestQuestion:
                return "Test Question";
            case EOwner.eTestAnswers:
                return "Test Answer";
            case EOwner.eTestResponse:
                return "Test Response";
            case EOwner.eTestResult:
                return "Test Result";
            case EOwner.eTestSeries:
                return "Test Series";
            case EOwner.eTestExport:
                return "Test Export";
            case EOwner.eTestExaminer:
                return "Examiner";
            case EOwner.eTitle:
                return "Title";
            case EOwner.eTrackedTest:
                return "Tracked Test";
            case EOwner.eTranslation:
                return "Translation";
            case EOwner.eUser:
                return "User";
            case EOwner.eVehicle:
                return "Vehicle";
            case EOwner.eVideoRequest:
                return "Video Request";
            default:
                return "Unknown";
        }
    }

    /// <summary>
    /// Builds text such as "(3, 7, 12)" from the keys' Index values alone, so keys of different
    /// owners mix without any check. Null input and an empty list both give "()". The foreach casts
    /// each element to PrimaryKey, so an element of another type throws InvalidCastException, and a
    /// null element throws when its Index is read.
    /// </summary>
    public static string BuildList(System.Collections.ArrayList inKeys)
    {
        if (inKeys == null)
        {
            return "()";
        }

        System.Text.StringBuilder list = new System.Text.StringBuilder();
        list.Append("(");
        // first is cleared after the first index is written, so every later index gets a leading
        // ", " separator.
        bool first = true;

        foreach (PrimaryKey key in inKeys)
        {
            if (first)
                list.AppendFormat("{0}", key.Index);
            else
                list.AppendFormat(", {0}", key.Index);
            first = false;
        }

        list.Append(")");
        return list.ToString();
    }

    /// <summary>
    /// Gives the same output as the ArrayList overload for an array, for example keys with indexes
    /// 5 and 9 give "(5, 9)". A null element throws when its Index is read.
    /// </summary>
    public static string BuildList<T>(PrimaryKey[] inKeys) where T : PrimaryKey
    {
        if (inKeys == null)
        {
            return "()";
        }

        System.Text.StringBuilder list = new System.Text.StringBuilder();
        list.Append("(");
        bool first = true;

        foreach (PrimaryKey key in inKeys)
        {
            if (first)
                list.AppendFormat("{0}", key.Index);
            else
                list.AppendFormat(", {0}", key.Index);
            first = false;
        }

        list.Append(")");
        return list.ToString();
    }

    /// <summary>
    /// Enumerates the sequence once and writes duplicates as often as they occur, for example
    /// indexes 4, 4 and 8 give "(4, 4, 8)".
    /// </summary>
    public static string BuildList<T>(IEnumerable<T> inKeys) where T : PrimaryKey
    {
        if (inKeys == null)
        {
            return "()";
        }

        System.Text.StringBuilder list = new System.Text.StringBuilder();
        list.Append("(");
        bool first = true;

        foreach (T key in inKeys)
        {
            if (first)
                list.AppendFormat("{0}", key.Index);
            else
                list.AppendFormat(", {0}", key.Index);
            first = false;
        }

        list.Append(")");
        return list.ToString();
    }

    /// <summary>
    /// Maps each item of an untyped sequence to a key through inSelExpr and skips items whose key
    /// is null. For example, items mapping to keys 2, null and 6 give "(2, 6)", and an all-null
    /// mapping gives "()". inSelExpr is invoked for every item, so it must be non-null whenever
    /// inKeys has any.
    /// </summary>
    public static string BuildList<T>(System.Collections.IEnumerable inKeys, Func<Object, T> inSelExpr) where T : PrimaryKey
    {
        if (inKeys == null)
        {
            return "()";
        }

        System.Text.StringBuilder list = new System.Text.StringBuilder();
        list.Append("(");
        bool first = true;

        foreach (Object obj in inKeys)
        {
            T key = inSelExpr.Invoke(obj);
            if (key != null)
            {
                if (first)
                    list.AppendFormat("{0}", key.Index);
                else
                    list.AppendFormat(", {0}", key.Index);
                // first changes only after an index is actually written, so null keys skipped at
                // the start never leave a leading comma.
                first = false;
            }
        }

        list.Append(")");
        return list.ToString();
    }

    /// <summary>
    /// Flattens the input: each item yields a list of keys, and all of them are written in order,
    /// while null or empty lists are skipped. For example, lists [1, 2], null and [5] give "(1, 2,
    /// 5)". Unlike the single-key overload, a null key inside a list is not skipped and throws when
    /// its Index is read.
    /// </summary>
    public static string BuildList<T>(System.Collections.IEnumerable inKeys, Func<Object, List<T>> inSelExpr) where T : PrimaryKey
    {
        if (inKeys == null)
        {
            return "()";
        }

        System.Text.StringBuilder list = new System.Text.StringBuilder();
        list.Append("(");
        bool first = true;

        foreach (Object obj in inKeys)
        {
            List<T> keys = inSelExpr.Invoke(obj);
            if (keys != null && keys.Count>0)
            {
                foreach (T key in keys)
                {
                    if (first)
                        list.AppendFormat("{0}", key.Index);
                    else
                        list.AppendFormat(", {0}", key.Index);
                    first = false;
                }
            }
        }

        list.Append(")");
        return list.ToString();
    }


    /// <summary>
    /// A null key equals no owner, so for a null key, key == EOwner.eUnknown is false and key !=
    /// owner is true.
    /// </summary>
    public static bool operator ==(PrimaryKey inKey1, EOwner inOwner)
    {
        if ((object)inKey1 == null) return false;

        return inKey1.Owner == inOwner;
    }

    public static bool operator !=(PrimaryKey inKey1, EOwner inOwner)
    {
        return !(inKey1 == inOwner);
    }

    /// <summary>
    /// The casts to object make these null checks compare references, so the operator does not call
    /// itself. Two nulls are equal, exactly one null is not, and otherwise both Index and Owner
    /// must match.
    /// </summary>
    public static bool operator ==(PrimaryKey inKey1, PrimaryKey inKey2)
    {
        if ((object)inKey1 == null && (object)inKey2 == null) return true;
        if ((object)inKey1 == null) return false;
        if ((object)inKey2 == null) return false;

        return inKey1.Index == inKey2.Index && inKey1.Owner == inKey2.Owner;
    }

    /// <summary>
    /// Pure negation of the operator above, so its null handling carries over unchanged.
    /// </summary>
    public static bool operator !=(PrimaryKey inKey1, PrimaryKey inKey2)
    {
        return !(inKey1 == inKey2);
    }

    /// <summary>
    /// Compares only the index and ignores Owner, so an employee key and a site key with Index 10
    /// both equal 10. A null key equals no number, not even 0.
    /// </summary>
    public static bool operator ==(PrimaryKey inKey1, long inKey2)
    {
        if ((object)inKey1 == null) return false;      // Check inkey1 if its null
        return inKey1.Index == inKey2;
    }

    /// <summary>
    /// key != 0 is true for a null key, because it negates the false result that a null key gets
    /// above.
    /// </summary>
    public static bool operator !=(PrimaryKey inKey1, long inKey2)
    {
        return !(inKey1 == inKey2);
    }
}
