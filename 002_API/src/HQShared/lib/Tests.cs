using System;

namespace TORSARIA {
	/// <summary>
	/// This class is used for Tests related things
	/// </summary>
	public class Tests {
		/// <summary>
		/// Platform Json Service Connection
		/// </summary>
		public class PTSC {
			/// <summary>
			/// PTSC valid
			/// </summary>
			public bool Valid { get { return Code.Length == 5; }}
			/// <summary>
			/// Placeholder?
			/// </summary>
			public bool Placeholder { get { return EmployeeKey == null; }}
			/// <summary>
			/// PTSC 5 letter number
			/// </summary>
			public string Code { get; private set; }
			/// <summary>
			/// Expiration date
			/// </summary>
			public DateTime? Exp { get; private set; }
			/// <summary>
			/// PTSC Key
			/// </summary>
			public PrimaryKey Key { get; private set; }

			/// <summary>
			/// PTSC Employee
			/// </summary>
			public PrimaryKey EmployeeKey { get; private set; }

			/// <summary>
			/// This constructor sets only EmployeeKey, leaving Code, Key and Exp null. Placeholder
			/// depends on EmployeeKey alone, so an instance built here with a non-null employee key
			/// does not count as a placeholder.
			/// </summary>
			private PTSC (PrimaryKey inEmployeeKey) {
				EmployeeKey = inEmployeeKey;
			}
            /// <summary>
            /// Constructor for PTSC which holds the ptsc code, key, and expiration time.
            /// </summary>
            /// <param name="inEmployeeKey">Key for the employee that PTSC code is associated with</param>
            /// <param name="inKey">Key to the PTSC code</param>
            /// <param name="inCode">ptsc code</param>
            /// <param name="inExp">ptsc expiration date</param>
			public PTSC(PrimaryKey inEmployeeKey, PrimaryKey inKey, string inCode, DateTime inExp) {
				// This overload is the one chosen for a plain DateTime argument. Exp is still
				// stored as a nullable value, the same as in the overload below.
				EmployeeKey = inEmployeeKey;
				Key = inKey;
				Code = inCode;
				Exp = inExp;
			}
			/// <summary>
			/// PTSC
			/// </summary>
			/// <param name="inEmployeeKey"></param>
			/// <param name="inKey"></param>
			/// <param name="inCode"></param>
			/// <param name="inExp"></param>
			public PTSC(PrimaryKey inEmployeeKey, PrimaryKey inKey, string inCode, DateTime? inExp) {
				// This overload is the one chosen when the expiration may be absent, including a
				// literal null. In that case Exp stays null.
				EmployeeKey = inEmployeeKey;
				Key = inKey;
				Code = inCode;
				Exp = inExp;
			}
		}
        /// <summary>
        /// Test events
        /// </summary>
		public enum ETestEvents {
			/// <summary>
			/// No event
			/// </summary>
			eNone						= 0,
			/// <summary>
			/// Opened exam
			/// </summary>
			ePolygraphOpenedTest		= 1,
			/// <summary>
			/// Checked in
			/// </summary>
			ePolygraphCheckedIn			= 2,
			/// <summary>
			/// Exam completed
			/// </summary>
			ePolygraphCompleted			= 3,
			/// <summary>
			/// Exam cancelled
			/// </summary>
			ePolygraphCancelled			= 4,
			/// <summary>
			/// Exam voided
			/// </summary>
			ePolygraphVoided			= 5,
			/// <summary>
			/// Exam examined
			/// </summary>
			ePolygraphReviewed			= 6,
			/// <summary>
			/// Exam Scheduled
			/// </summary>
			ePolygraphScheduled			= 7,
			/// <summary>
			/// Exam Rescheduled
			/// </summary>
			ePolygraphReScheduled		= 8,
			/// <summary>
			/// Exam no show
			/// </summary>
			ePolygraphNoShow			= 9,
			/// <summary>
			/// Exam send report
			/// </summary>
			ePolygraphSendReport		= 10,
			/// <summary>
			/// Exam created
			/// </summary>
			ePolygraphCreated			= 11,
			/// <summary>
			/// Exam paid
			/// </summary>
			ePolygraphPaid				= 12,
			/// <summary>
			/// Exam Rescheduled (internal) - original appt will be void, instead of within our control they closed or deleted
			/// </summary>
			ePolygraphReScheduledInt	= 19,  

			/// <summary>
			/// Exam Appt w/Contact
			/// </summary>
			ePolygraphScheduledContact	= 20,  
			/// <summary>
			/// URL to video search
			/// </summary>
			ePolygraphVideoRequest		= 21,  
			/// <summary>
			/// Copy Video Files Request
			/// </summary>
			ePolygraphVideoCopyRequest	= 22, 
			/// <summary>
			/// ISO File Request
			/// </summary>
			ePolygraphISOFileRequest	= 23, 
			/// <summary>
			/// Last step on a video process job/request
			/// </summary>
			ePolygraphVideoProcess      = 25, 

			/// <summary>
			/// MyTest created
			/// </summary>
			eMyTestCreated				= 30,
			/// <summary>
			/// MyTest Paid
			/// </summary>
			eMyTestPaid					= 31,
			/// <summary>
			/// MyTest Scheduled
			/// </summary>
			eMyTestScheduled			= 32,
			/// <summary>
			/// MyTest Ready
			/// </summary>
			eMyTestReady				= 33,
			/// <summary>
			/// MyTest Holding
			/// </summary>
			eMyTestHolding				= 34,
			/// <summary>
			/// MyTest Completed
			/// </summary>
			eMyTestCompleted			= 36,
			/// <summary>
			/// MyTest Cancelled
			/// </summary>
			eMyTestCancelled			= 38, // A MyTest is cancelled
			/// <summary>
			/// MyTest Reminder
			/// </summary>
			eMyTestReminder	            = 39, // A MyTest Reminder is sent and logged

			/// <summary>
			/// Badge Event Scheduled
			/// </summary>
			eBadgeScheduled				= 50, // Badges being scheduled.
			/// <summary>
			/// Badge Event Updated
			/// </summary>
			eBadgeScheduleUpdated		= 51,
		};

		/// <summary>
		/// Provides a Translatable string from an Test Event
		/// </summary>
		/// <param name="inEvent">Enum Event value</param>
		/// <returns>a String for the enum Event</returns>
		public static string EventMessage(ETestEvents inEvent) {
			// Unlike the other name lookups in this class, these strings are returned as fixed
			// English text and do not go through CTranslator.
			switch (inEvent) {
			case ETestEvents.eNone: return "None";
			case ETestEvents.ePolygraphCancelled: return "Polygraph Cancelled";
			case ETestEvents.ePolygraphNoShow: return "Polygraph No Show";
			case ETestEvents.ePolygraphCheckedIn: return "Polygraph CheckedIn";
			case ETestEvents.ePolygraphCompleted: return "Polygraph Completed";
			case ETestEvents.ePolygraphOpenedTest: return "Polygraph Opened";
			case ETestEvents.ePolygraphReviewed: return "Polygraph Reviewed";
			case ETestEvents.ePolygraphScheduled: return "Polygraph Scheduled";
			case ETestEvents.ePolygraphReScheduled: return "Polygraph Schedule Change";
			case ETestEvents.ePolygraphReScheduledInt: return "Polygraph Schedule Change (internal)";
			case ETestEvents.ePolygraphVoided: return "Polygraph Voided";
			case ETestEvents.ePolygraphSendReport: return "Send Polygraph Report";
			case ETestEvents.ePolygraphCreated: return "Polygraph Created";
			case ETestEvents.ePolygraphPaid: return "Polygraph Paid";

			case ETestEvents.eMyTestCreated: return "MyTest Created";
			case ETestEvents.eMyTestPaid: return "MyTest Paid";
			case ETestEvents.eMyTestScheduled: return "MyTest Scheduled";
			case ETestEvents.eMyTestReady: return "MyTest Ready";
			case ETestEvents.eMyTestHolding: return "MyTest Holding";
			case ETestEvents.eMyTestCompleted: return "MyTest Completed";
			case ETestEvents.eMyTestCancelled: return "MyTest Cancelled";
			case ETestEvents.eMyTestReminder: return "MyTest Reminder";

			case ETestEvents.ePolygraphScheduledContact: return "Polygraph Scheduled - Contact";
			case ETestEvents.ePolygraphVideoRequest: return "Polygraph Video Requested";
			case ETestEvents.ePolygraphVideoCopyRequest: return "Polygraph Video Copy Request";
			case ETestEvents.ePolygraphISOFileRequest: return "Polygraph ISO File Request";
			case ETestEvents.ePolygraphVideoProcess: return "Polygraph Video Process Tracker";

			case ETestEvents.eBadgeScheduled: return "Badge Scheduled";
			case ETestEvents.eBadgeScheduleUpdated: return "Badge Schedule Updated";
			// The gaps in the enum (13 to 18, 24, 35, 37) and any other undefined number land
			// here.
			default: return "<Unknown>";
			}
		}

		/// <summary>
		/// Test Logging options
		/// </summary>
		public enum ETestLogging {
			/// <summary>
			/// - open 
			/// </summary>
			eOpen = 0, 
			/// <summary>
			/// - reopen
			/// </summary>
			eReOpen = 1,
			/// <summary>
			/// - login
			/// </summary>
			eLogin = 2, 
			/// <summary>
			/// - logout
			/// </summary>
			eLogout = 3,
			/// <summary>
			/// - checkin
			/// </summary>
			eCheckIn = 5, 
			/// <summary>
			/// - start video recording - not implemented
			/// </summary>
			eStartVideoRec = 6,  
			/// <summary>
			/// - stop video recording - not implemented
			/// </summary>
			eStopVideoRec  = 7,
			/// <summary>
			/// - start manage note taking
			/// </summary>
			eStartManageExam = 8,
			/// <summary>
			/// - stop manage note taking
			/// </summary>
			eStopManageExam = 9,
			/// <summary>
			/// - start pretest
			/// </summary>
			eStartPreTest=10,
			/// <summary>
			/// end of pre test
			/// </summary>
			eEndPretest=11, 
			/// <summary>
			/// start of exam
			/// </summary>
			eStartExam=20,
			/// <summary>
			/// end of exam
			/// </summary>
			eEndExam=21,
			/// <summary>
			/// start posttest
			/// </summary>
			eStartPosttest=30,
			/// <summary>
			/// end of post test
			/// </summary>
			eEndPostTest=31,
			/// <summary>
			/// start movie
			/// </summary>
			eMoviePlay=40,
			/// <summary>
			/// stop movie
			/// </summary>
			eMovieStop=41,
			eExported = 50,		// recordres exported and test locked
            eCanceledExport = 55, // we canceled the forced export and test is unlocked
			eImported = 60,		// records imported
			/// <summary>
			/// eDVDRequest and ePayment take implicit values 91 and 92, counting on from
			/// eDetailReport. Inserting a member between them, or changing 90, renumbers them.
			/// </summary>
			eDetailReport=90,
			/// <summary>
			/// Members with implicit values, like this one, depend on their position in the enum,
			/// so new members should be added with explicit numbers.
			/// </summary>
			eDVDRequest,
			ePayment,
			eNoShow=99,

			// used to generate logs
			eComplete=100,
			eCancelled=101,
			eVoided=102,

			// 150-199 reserved for Manager Only Logging Items
			eReviewed=150			// reviewed by manager/supervisor/director
		}

		/// <summary>
		/// Logging Translated string
		/// </summary>
		/// <param name="inValue">Type</param>
		/// <returns>Translated string</returns>
		public static string TestLogging(ETestLogging inValue) {
			switch (inValue) {
			case ETestLogging.eOpen: return CTranslator.TranslateInternal(ETestLogging.eOpen, "Open", null);
			case ETestLogging.eReOpen: return CTranslator.TranslateInternal(ETestLogging.eReOpen, "Re-Open", null);
			case ETestLogging.eLogin: return CTranslator.TranslateInternal(ETestLogging.eLogin, "Login", null);
			case ETestLogging.eLogout: return CTranslator.TranslateInternal(ETestLogging.eLogout, "Logout", null);
			case ETestLogging.eCheckIn: return CTranslator.TranslateInternal(ETestLogging.eCheckIn, "Check-in", null);
			case ETestLogging.eStartVideoRec: return CTranslator.TranslateInternal(ETestLogging.eStartVideoRec, "Recording Started", null);
			case ETestLogging.eStopVideoRec: return CTranslator.TranslateInternal(ETestLogging.eStopVideoRec, "Recording Stopped", null);
			case ETestLogging.eStartManageExam: return CTranslator.TranslateInternal(ETestLogging.eStartManageExam, "Start ManageExam", null);
			case ETestLogging.eStopManageExam: return CTranslator.TranslateInternal(ETestLogging.eStopManageExam, "Stop ManageExam", null);
			case ETestLogging.eStartPreTest: return CTranslator.TranslateInternal(ETestLogging.eStartPreTest, "Start Pretest", null);
			case ETestLogging.eEndPretest: return CTranslator.TranslateInternal(ETestLogging.eEndPretest, "End Pretest", null);
			case ETestLogging.eStartExam: return CTranslator.TranslateInternal(ETestLogging.eStartExam, "Start Exam", null);
			case ETestLogging.eEndExam: return CTranslator.TranslateInternal(ETestLogging.eEndExam, "End Exam", null);
			case ETestLogging.eStartPosttest: return CTranslator.TranslateInternal(ETestLogging.eStartPosttest, "Start Posttest", null);
			case ETestLogging.eEndPostTest: return CTranslator.TranslateInternal(ETestLogging.eEndPostTest, "End Posttest", null);
			case ETestLogging.eMoviePlay: return CTranslator.TranslateInternal(ETestLogging.eMoviePlay, "Movie Started", null);
			case ETestLogging.eMovieStop: return CTranslator.TranslateInternal(ETestLogging.eMovieStop, "Movie Stopped", null);
			case ETestLogging.eDetailReport: return CTranslator.TranslateInternal(ETestLogging.eDetailReport, "Detail Report", null);
			case ETestLogging.eDVDRequest: return CTranslator.TranslateInternal(ETestLogging.eDVDRequest, "DVD Request", null);
			case ETestLogging.ePayment: return CTranslator.TranslateInternal(ETestLogging.ePayment, "Payment", null);
			case ETestLogging.eExported: return CTranslator.TranslateInternal(ETestLogging.eExported, "Exported", null);
			case ETestLogging.eCanceledExport: return CTranslator.TranslateInternal(ETestLogging.eCanceledExport, "Cancelled Export", null);
			case ETestLogging.eImported: return CTranslator.TranslateInternal(ETestLogging.eImported, "Imported", null);
			case ETestLogging.eNoShow: return CTranslator.TranslateInternal(ETestLogging.eNoShow, "No Show", null);
			case ETestLogging.eComplete: return CTranslator.TranslateInternal(ETestLogging.eComplete, "Complete", null);
			case ETestLogging.eCancelled: return CTranslator.TranslateInternal(ETestLogging.eCancelled, "Cancelled", null);
			case ETestLogging.eVoided: return CTranslator.TranslateInternal(ETestLogging.eVoided, "Voided", null);
			case ETestLogging.eReviewed: return CTranslator.TranslateInternal(ETestLogging.eReviewed, "Reviewed", null);
			}
			// Values without a case, including any number cast into the enum that is not a member,
			// fall out of the switch to this untranslated string.
			return "Unknown";
		}

		/// <summary>
		/// Types of tests
		/// </summary>
		[System.Flags]
		public enum ETestTypes {
			/// <summary>
			/// Sub test
			/// </summary>
			eSubTest = 0,
			/// <summary>
			/// Generic test
			/// </summary>
			eTopLevel = 1,
			/// <summary>
			/// Polygraph exam
			/// </summary>
			ePolygraphQs = 2,
			/// <summary>
			/// Polygraph exam
			/// </summary>
			ePolygraph = 2,
			/// <summary>
			/// Questionnaire
			/// </summary>
			eQuestionnaire = 4,
			/// <summary>
			/// Educational
			/// </summary>
			eContEd = 8,
			/// <summary>
			/// Teletester
			/// </summary>
			eTeleTester = 16,
			/// <summary>
			/// Teletester Polygraph
			/// </summary>
			eTTPolygraph = eTeleTester + ePolygraphQs, // composite
			/// <summary>
			/// Eye detect
			/// </summary>
			eEyeDetect = 32,
			/// <summary>
			/// Not documented
			/// </summary>
			eAllowPolyContractTypes = ePolygraphQs + eTeleTester + eEyeDetect,
		};

		/// <summary>
		/// Test Type name
		/// </summary>
		/// <param name="inType">test type</param>
		/// <returns>Translated string</returns>
		public static string TypeName(ETestTypes inType) {
			// The top-level bit is stripped from any combination, so a top-level polygraph (value
			// 3) is named "Polygraph Exam". A value of exactly eTopLevel is left alone so it can
			// still be named "Generic Test".
			if (inType != ETestTypes.eTopLevel)
				inType = inType & ~ETestTypes.eTopLevel; // turn off the top level flag
			// ePolygraph and ePolygraphQs share the value 2, so the single ePolygraphQs case names
			// both. A second case for ePolygraph would not compile. Combinations not listed, such
			// as eAllowPolyContractTypes (2 + 16 + 32 = 50), return "Unknown Type".
			switch (inType) {
			case ETestTypes.eSubTest: return CTranslator.TranslateInternal(ETestTypes.eSubTest, "Sub-test", null);
			case ETestTypes.eTopLevel: return CTranslator.TranslateInternal(ETestTypes.eTopLevel, "Generic Test", null);
			case ETestTypes.ePolygraphQs: return CTranslator.TranslateInternal(ETestTypes.ePolygraphQs, "Polygraph Exam", null);
			case ETestTypes.eQuestionnaire: return CTranslator.TranslateInternal(ETestTypes.eQuestionnaire, "Questionnaire", null);
			case ETestTypes.eContEd: return CTranslator.TranslateInternal(ETestTypes.eContEd, "Educational", null);
			case ETestTypes.eTeleTester: return CTranslator.TranslateInternal(ETestTypes.eTeleTester, "TeleTester Exam", null);
			case ETestTypes.eTTPolygraph: return CTranslator.TranslateInternal(ETestTypes.eTTPolygraph, "TeleTester Polygraph", null);
			case ETestTypes.eEyeDetect: return CTranslator.TranslateInternal(ETestTypes.eEyeDetect, "EyeDetect", null);
			}
			return "Unknown Type";
		}
		/// <summary>
		/// Special User permissions
		/// </summary>
		[System.Flags]
		public enum ETestUserPerms {
			/// <summary>
			/// None
			/// </summary>
			eNone = 0,
			/// <summary>
			/// View previous tests only
			/// </summary>
			eView = 1,    // view previous tests only
			/// <summary>
			/// Can Search
			/// </summary>
			eSearch = 2,  // can search
			/// <summary>
			/// Can Checkin kiosk
			/// </summary>
			eCheckInKiosk = 4, // checkin option
			/// <summary>
			/// Can view draft report
			/// </summary>
			eViewDraftReport = 16,
			/// <summary>
			/// Can view final report
			/// </summary>
			eViewFinalReport = 32,
			// new permisions
			/// <summary>
			/// No report access
			/// </summary>
			eNoReports = 1048576, // 0x00100000
			/// <summary>
			/// No notifications access
			/// </summary>
			eNoNotifications = 2097152, // 0x00200000
			/// <summary>
			/// No DVD request access
			/// </summary>
			eNoDVDRequests = 4194304,  // not sure this work.
			/// <summary>
			/// no login
			/// </summary>
			eNoLogin = -1 - int.MaxValue, // 0x80000000 - this breaks if just use 0x80000000, so I just used c# calculation to permit building with messages
		}

		// TS_DEPTYPE - not currently used in Test Definition
		/// <summary>
		/// Not currently used...
		/// </summary>
		public enum ETestDepTypes {
			/// <summary>
			/// Any
			/// </summary>
			eAny = 0,
			/// <summary>
			/// All
			/// </summary>
			eAll,
			/// <summary>
			/// None
			/// </summary>
			eNone
		}
		/// <summary>
		/// Condition for depedent test
		/// </summary>
		public enum ETestDepCheckIf {
			/// <summary>
			/// Answered
			/// </summary>
			eAnswered = 0,
			/// <summary>
			/// Not Answered
			/// </summary>
			eNotAnswered,
			/// <summary>
			/// Passed
			/// </summary>
			ePassed,
			/// <summary>
			/// Failed
			/// </summary>
			eFailed,
			/// <summary>
			/// Not applicable
			/// </summary>
			eNotApplicable,
			/// <summary>
			/// Passed or Failed
			/// </summary>
			ePassOrFail
		}
		/// <summary>
		/// Translated condition
		/// </summary>
		/// <param name="inCheckIf">Condition</param>
		/// <returns>String</returns>
		public static string CheckIf(ETestDepCheckIf inCheckIf) {
			switch (inCheckIf) {
			// eAnswered is the implicit zero, so an unset condition reads "Answered".
			case ETestDepCheckIf.eAnswered: return CTranslator.TranslateInternal(ETestDepCheckIf.eAnswered, "Answered", null);
			case ETestDepCheckIf.eNotAnswered: return CTranslator.TranslateInternal(ETestDepCheckIf.eNotAnswered, "Not Answered", null);
			case ETestDepCheckIf.ePassed: return CTranslator.TranslateInternal(ETestDepCheckIf.ePassed, "Passed", null);
			case ETestDepCheckIf.eFailed: return CTranslator.TranslateInternal(ETestDepCheckIf.eFailed, "Failed", null);
			case ETestDepCheckIf.eNotApplicable: return CTranslator.TranslateInternal(ETestDepCheckIf.eNotApplicable, "Not Applicable", null);
			case ETestDepCheckIf.ePassOrFail: return CTranslator.TranslateInternal(ETestDepCheckIf.ePassOrFail, "Passed or Failed", null);
			}
			return "Unknown";
		}
		/// <summary>
		/// Units for questions.  When used with type numeric then they become measurement based answers.
		/// </summary>
		public enum EQuestionUnitType {
			/// <summary>
			/// Undefined Units
			/// </summary>
			eUndefined = 0,
			/// <summary>
			/// Custom Unit
			/// </summary>
			eCustom = 1,
			/// <summary>
			/// Days interpretted as 30 day months and 12 month years
			/// </summary>
			eDays = 10,
			/// <summary>
			/// Months interpretted as 30 day months and 12 month years
			/// </summary>
			eMonths = 20, 
			/// <summary>
			/// Years interpretted as 365 day years.
			/// </summary>
			eYears = 30
		}
		/// <summary>
		/// Translated text for compound unit types - also interprets the numeric and units like 2 years 3 months 
		/// </summary>
		/// <param name="inUnits">units to interpret</param>
		/// <param name="inValue">numeric value</param>
		/// <param name="inSingularUnit">custom unit</param>
		/// <param name="inPluralUnit">custom unit</param>
		/// <returns>Translated string</returns>
		public static string Display(EQuestionUnitType inUnits, int inValue, string inSingularUnit, string inPluralUnit) {
			string partMark = "";
			// Undefined units return the bare number with no label and no conversion.
			if (inUnits == EQuestionUnitType.eUndefined) {
				return "" + inValue;
			}
			// These three unit blocks are separate ifs, not else-ifs, on purpose. A value
			// converted in one block falls into the next, from days to months to years. Reordering
			// them or chaining them with else would stop that.
			if (inUnits == EQuestionUnitType.eDays) {
				if (inValue < 31) {
					inSingularUnit = CTranslator.TranslateInternal("s_UnitDay", "Day", null);
					inPluralUnit = CTranslator.TranslateInternal("s_UnitDays", "Days", null);
				} else if (inValue < 365) {
					// Days from 31 to 364 become whole 30-day months, truncated, so 45 days is 1
					// Month and 200 days is 6 Months. The unit then changes to eMonths so the
					// months block below picks the value up. 360 to 364 days gives 12, which the
					// months block turns into "1 Year".
					inValue = inValue/30;
					inUnits = EQuestionUnitType.eMonths;
				} else {
					// Whole 365-day years. A remainder of at least 182 days (365/2 in integer
					// division) adds a half mark, so 912 days gives "2½ Years" and 800 days gives
					// "2 Years".
					int remain; inValue = Math.DivRem(inValue, 365, out remain);
					if (remain >= 365/2)
						partMark = "½";
					inUnits = EQuestionUnitType.eYears;
				}
			}
			if (inUnits == EQuestionUnitType.eMonths) {
				if (inValue < 12) {
					inSingularUnit = CTranslator.TranslateInternal("s_UnitMonth", "Month", null);
					inPluralUnit = CTranslator.TranslateInternal("s_UnitMonths", "Months", null);
				} else {
					// Whole years from months. A remainder of six months or more adds the half
					// mark, so 30 months gives "2½ Years" and 29 months gives "2 Years".
					int remain; inValue = Math.DivRem(inValue, 12, out remain);
					if (remain >= 6)
						partMark = "½";
					inUnits = EQuestionUnitType.eYears;
				}
			}
			// Year labels always replace whatever was passed in. Only eCustom keeps the caller's
			// singular and plural strings as given.
			if (inUnits == EQuestionUnitType.eYears) {
				inSingularUnit = CTranslator.TranslateInternal("s_Year", "Year", null);
				inPluralUnit = CTranslator.TranslateInternal("s_Years", "Years", null);
			}
			// The singular label is chosen only when the whole number is exactly 1. Zero and every
			// other value use the plural, so 0 days gives "0 Days".
			if (inValue == 1)
				return inValue + partMark + " " + inSingularUnit;
			return inValue + partMark + " " + inPluralUnit;
		}

		/// <summary>
		/// Types of questions
		/// </summary>
		public enum EQuestionTypes {
			/// <summary>
			/// Normal multi-choice text field
			/// </summary>
			eNormal = 0,
			/// <summary>
			/// numeric text field
			/// </summary>
			eNumeric = 1,
			/// <summary>
			/// text text field
			/// </summary>
			eText = 2,
			/// <summary>
			/// date
			/// </summary>
			eDate = 3,
			/// <summary>
			/// date/time
			/// </summary>
			eDateTime = 4,
			/// <summary>
			/// Audio question
			/// </summary>
			eAudio = 5,
			/// <summary>
			/// Image
			/// </summary>
			eImage = 6,
			/// <summary>
			/// Deprecated normal  multi-choice text field
			/// </summary>
			eDeprecated = 10,
			/// <summary>
			/// Polygraph disqualifier (10, 20, 30)
			/// </summary>
			eDisqualifier = 11,
			/// <summary>
			/// Fringe variable (origin is in calculation)
			/// </summary>
			eFringeVar = 12,
			/// <summary>
			/// Use 0-19 for Pretest questions
			/// </summary>
			eMaxPretest = 19,
			/// <summary>
			/// Polygraph Control question
			/// </summary>
			eExamControl = 20,
			/// <summary>
			/// Polygraph Relevant question
			/// </summary>
			eExamRelevant = 21,
			/// <summary>
			/// Polygraph Sacrifice Relevant question
			/// </summary>
			eExamSRelevant = 22,
			/// <summary>
			/// Polygraph Dampening Question
			/// </summary>
			eExamSDampening = 23,	
			/// <summary>
			/// Informational
			/// </summary>
			eInformational = 30,
			/// <summary>
			/// Polygraph Irrelevant question
			/// </summary>
			eIrrelevant = 31
		};

		/// <summary>
		/// Converts Question enum into a translated name
		/// </summary>
		/// <param name="inType">Enum</param>
		/// <returns>String</returns>
		public static string QuestionTypeName(EQuestionTypes inType) {
			switch (inType) {
			case EQuestionTypes.eNormal: return CTranslator.TranslateInternal(EQuestionTypes.eNormal, "Normal", null);
			case EQuestionTypes.eAudio: return CTranslator.TranslateInternal(EQuestionTypes.eAudio, "Audio", null);
			case EQuestionTypes.eDate: return CTranslator.TranslateInternal(EQuestionTypes.eDate, "Date", null);
			case EQuestionTypes.eDateTime: return CTranslator.TranslateInternal(EQuestionTypes.eDateTime, "Date/Time", null);
			case EQuestionTypes.eImage: return CTranslator.TranslateInternal(EQuestionTypes.eImage, "Image", null);
			case EQuestionTypes.eNumeric: return CTranslator.TranslateInternal(EQuestionTypes.eNumeric, "Numeric", null);
			case EQuestionTypes.eText: return CTranslator.TranslateInternal(EQuestionTypes.eText, "Text", null);
			case EQuestionTypes.eDeprecated: return CTranslator.TranslateInternal(EQuestionTypes.eDeprecated, "Normal (Dep)", null);
			case EQuestionTypes.eFringeVar: return CTranslator.TranslateInternal(EQuestionTypes.eFringeVar, "Variable (fringe)", null);
			case EQuestionTypes.eDisqualifier: return CTranslator.TranslateInternal(EQuestionTypes.eDisqualifier, "Disqualifier", null);
			case EQuestionTypes.eExamControl: return CTranslator.TranslateInternal(EQuestionTypes.eExamControl, "Exam Control", null);
			case EQuestionTypes.eExamSDampening: return CTranslator.TranslateInternal(EQuestionTypes.eExamSDampening, "Super Dampening", null);
			case EQuestionTypes.eExamRelevant: return CTranslator.TranslateInternal(EQuestionTypes.eExamRelevant, "Exam Relevant", null);
			case EQuestionTypes.eExamSRelevant: return CTranslator.TranslateInternal(EQuestionTypes.eExamSRelevant, "Sacrifice Relevant", null);
			case EQuestionTypes.eInformational: return CTranslator.TranslateInternal(EQuestionTypes.eInformational, "Informational", null);
			case EQuestionTypes.eIrrelevant: return CTranslator.TranslateInternal(EQuestionTypes.eIrrelevant, "Irrelevant", null);
			default: return "Unknown Type";
			}
		}

		/// <summary>
		/// true = polygraph question
		/// </summary>
		/// <param name="inType">Question type</param>
		/// <returns>true = polygraph question</returns>
		public static bool IsPolygraphQuestion(EQuestionTypes inType) {
			// The exam question kinds count here, and so do eInformational and eIrrelevant (30 and
			// 31). eDisqualifier and eFringeVar do not, even though their values fall outside the
			// pretest range of 0 to 19.
			switch (inType) {
				case EQuestionTypes.eExamControl:
				case EQuestionTypes.eExamSDampening:
				case EQuestionTypes.eExamRelevant:
				case EQuestionTypes.eExamSRelevant:
				case EQuestionTypes.eIrrelevant:
				case EQuestionTypes.eInformational: 
				return true;
			}
			// Every pretest type and any undefined number returns false.
			return false;
		}


		/// <summary>
		/// Exam diagnosis codes   
		/// </summary>
		public enum EInstCode {
			/// <summary>   
			/// eNoInstCode = -1,
			/// </summary>
			eNoInstCode = -1,    // -1
			/// <summary>
			/// no response?
			/// </summary>
			eNoResponse,    // 0
			/// <summary>
			/// truthful 
			/// </summary>
			eTruthful,      // 1
			/// <summary>
			/// inconclusive
			/// </summary>
			eInconclusive,  // 2
			/// <summary>
			/// deceptive
			/// </summary>
			eDeceptive,     // 3
			/// <summary>
			/// exam made no sense
			/// </summary>
			eNotApplicable, // 4
			/// <summary>
			/// never ran
			/// </summary>
			eNotTested,     // 5
			/// <summary>
			/// no  show
			/// </summary>
			eNoShow, // 6
		}
		/// <summary>
		/// Default English Diagnosis text.  Does not support PTT.  Callable without ANY class setup.
		/// </summary>
		/// <param name="inCode">enum</param>
		/// <param name="inLang">unused</param>
		/// <returns>text</returns>
		public static string DefInstCode(EInstCode inCode, CLang inLang = null) {
			if (inLang == null)
				inLang = CLang.Default;
			// This default is returned for any code that no case below matches.
			string instCodeStr = "Unknown Code";
			switch (inCode) {
			// Every case passes null as the last argument to the translator, so the language
			// resolved from inLang above is not used in any of these calls.
			case EInstCode.eNoInstCode: instCodeStr = CTranslator.TranslateInternal(EInstCode.eNoInstCode, "InstCode not used", null); break;
			case EInstCode.eNoResponse: instCodeStr = CTranslator.TranslateInternal(EInstCode.eNoResponse, "No Response", null); break;
			case EInstCode.eTruthful: instCodeStr = CTranslator.TranslateInternal(EInstCode.eTruthful, "No Deception Indicated", null); break;
			case EInstCode.eInconclusive: instCodeStr = CTranslator.TranslateInternal(EInstCode.eInconclusive, "Inconclusive", null); break;
			case EInstCode.eDeceptive: instCodeStr = CTranslator.TranslateInternal(EInstCode.eDeceptive, "Deception Indicated", null); break;
			case EInstCode.eNotApplicable: instCodeStr = CTranslator.TranslateInternal(EInstCode.eNotApplicable, "Not Applicable", null); break;
			case EInstCode.eNotTested: instCodeStr = CTranslator.TranslateInternal(EInstCode.eNotTested, "Not Tested", null); break;
			case EInstCode.eNoShow: instCodeStr = CTranslator.TranslateInternal(EInstCode.eNoShow, "No Show", null); break;
			}
			return instCodeStr;
		}

		/// <summary>
		/// Possible Test Event States - also used in preexam and online app notes logs maintenance.  Not used in event log per documentation :) 
		/// </summary>
		[System.Flags]
		public enum ELockStatus	{
			/// <summary>
			/// No actions taped
			/// </summary>
			eOpen = 0,
			/// <summary>
			/// Exam complete
			/// </summary>
			eComplete = 1,
			/// <summary>
			/// Exam Cancelled
			/// </summary>
			eCancelled = 2,
			/// <summary>
			/// Exam Voided
			/// </summary>
			eVoided = 4,
			/// <summary>
			/// OffLine operations
			/// </summary>
			eOffline = 8,
			/// <summary>
			/// Video is recording - not implemented - use abandoned time field to track.
			/// </summary>
			eVideoRecording = 16,
			/// <summary>
			/// No show
			/// </summary>
			eNoShow = 32,
			/// <summary>
			/// Examinee logged in
			/// </summary>
			eLoggedIn = 64,
			/// <summary>
			/// Examiner is running the exam.
			/// </summary>
			eInProgress = 128,
			/// <summary>
			/// Not used / not relevant
			/// </summary>
			eCheckedIn = 256,
			/// <summary>
			/// Pretest Complete
			/// </summary>
			ePretestComplete = 512,
			/// <summary>
			/// Exam complete
			/// </summary>
			eExamComplete = 1024,
			/// <summary>
			/// Post test Complete
			/// </summary>
			ePostTestComplete = 2048,
			/// <summary>
			/// Some step of the exam, but unknown.
			/// </summary>
			eExamStarted = eComplete + eInProgress + ePretestComplete + eExamComplete + ePostTestComplete,
			/// <summary>
			/// Movie was played
			/// </summary>
			eMovie = 536870912, // 0x20000000 - movie played
			/// <summary>
			/// Examiner viewed detil the report
			/// </summary>
			eExaminerWeb = 1073741824, // 0x40000000 - Examiner Viewed Detail report
		};

		/// <summary>
		/// Translated Diagnosis
		/// </summary>
		/// <param name="inStatus">Diagnosis enum</param>
		/// <returns>Translated Diagmosis String</returns>
		public static string Status(ELockStatus inStatus) {
			// Only a status of exactly zero is "Open". For any other value, the order of the
			// checks below sets the precedence and only the first set flag is named. For example,
			// a voided test that also has eComplete and eInProgress set reads "Voided".
			if (inStatus == ELockStatus.eOpen)
				return CTranslator.TranslateInternal(ELockStatus.eOpen, "Open", null);
			if ((inStatus & ELockStatus.eVoided) != 0) return CTranslator.TranslateInternal(ELockStatus.eVoided, "Voided", null);
			if ((inStatus & ELockStatus.eCancelled) != 0) return CTranslator.TranslateInternal(ELockStatus.eCancelled, "Cancelled", null);
			if ((inStatus & ELockStatus.eNoShow) != 0) return CTranslator.TranslateInternal(ELockStatus.eNoShow, "No Show", null);
			// Complete is checked before the individual step flags. A status with eComplete set
			// therefore never reports "Posttest Complete", "Exam Complete" or "Pre-test Complete".
			if ((inStatus & ELockStatus.eComplete) != 0) return CTranslator.TranslateInternal(ELockStatus.eComplete, "Complete", null);
			if ((inStatus & ELockStatus.eOffline) != 0) return CTranslator.TranslateInternal(ELockStatus.eOffline, "Offline", null);
			if ((inStatus & ELockStatus.ePostTestComplete) != 0) return CTranslator.TranslateInternal(ELockStatus.ePostTestComplete, "Posttest Complete", null);
			if ((inStatus & ELockStatus.eExamComplete) != 0) return CTranslator.TranslateInternal(ELockStatus.eExamComplete, "Exam Complete", null);
			if ((inStatus & ELockStatus.ePretestComplete) != 0) return CTranslator.TranslateInternal(ELockStatus.ePretestComplete, "Pre-test Complete", null);
			if ((inStatus & ELockStatus.eInProgress) != 0) return CTranslator.TranslateInternal(ELockStatus.eInProgress, "In-Progress", null);
			if ((inStatus & ELockStatus.eExaminerWeb) != 0) return CTranslator.TranslateInternal(ELockStatus.eExaminerWeb, "WebApp", null);
			if ((inStatus & ELockStatus.eCheckedIn) != 0) return CTranslator.TranslateInternal(ELockStatus.eCheckedIn, "Checked-In", null);
			if ((inStatus & ELockStatus.eMovie) != 0) return CTranslator.TranslateInternal(ELockStatus.eMovie, "Movie", null);
			if ((inStatus & ELockStatus.eLoggedIn) != 0) return CTranslator.TranslateInternal(ELockStatus.eLoggedIn, "Logged-In", null);
			// eVideoRecording (16) has no check here, so a status with only that bit set reads
			// "Unknown".
			return "Unknown";
		}

		/// <summary>
		/// Translated Failure code
		/// </summary>
		public enum EFailureCode {
			/// <summary>
			/// Unknown
			/// </summary>
			ePass, // = "P"
			/// <summary>
			/// Unknown
			/// </summary>
			eFail, // = "F"
			/// <summary>
			/// Unknown
			/// </summary>
			eNotApplicable,
			/// <summary>
			/// Unknown
			/// </summary>
			eCanProcess
		}
		/// <summary>
		/// Translated Failure code
		/// </summary>
		/// <param name="inCode">Failure Code</param>
		/// <returns></returns>
		public static string FailureCode(EFailureCode inCode) {
			switch (inCode) {
			case EFailureCode.eFail: return CTranslator.TranslateInternal(EFailureCode.eFail, "Fail", null);
			// Pass is the first member, so it has the value 0. A default-initialised EFailureCode
			// therefore reads as "Pass".
			case EFailureCode.ePass: return CTranslator.TranslateInternal(EFailureCode.ePass, "Pass", null);
			case EFailureCode.eNotApplicable: return CTranslator.TranslateInternal(EFailureCode.eNotApplicable, "Not Applicable", null);
			case EFailureCode.eCanProcess: return CTranslator.TranslateInternal(EFailureCode.eCanProcess, "Can Process", null);
			}
			// Reached only by a number cast into the enum that is not one of its four members.
			return "Unknown Code";
		}

		/// <summary>
		/// Schedule Status
		/// </summary>
		public enum ESchPolyStatus {
			/// <summary>
			/// Valid and good to go.
			/// </summary>
			eOpen,
			/// <summary>
			/// Has been checked out.  What?
			/// </summary>
			eInUse,
			/// <summary>
			/// Cancelled appointment
			/// </summary>
			eCancelled,
			/// <summary>
			/// Voided appointment
			/// </summary>
			eVoided,
			/// <summary>
			/// Missing appoitment
			/// </summary>
			eNoShow,
			/// <summary>
			/// Moved to another time.
			/// </summary>
			eRescheduled
		}
		/// <summary>
		/// Translated Schedule status
		/// </summary>
		/// <param name="inStatus">Schedule Status</param>
		/// <returns>Translated string</returns>
		public static string Status(ESchPolyStatus inStatus) {
			switch (inStatus) {
			// eOpen is the implicit zero, so an unset schedule status reads "Open".
			case ESchPolyStatus.eOpen: return CTranslator.TranslateInternal(ESchPolyStatus.eOpen, "Open", null);
			case ESchPolyStatus.eInUse: return CTranslator.TranslateInternal(ESchPolyStatus.eInUse, "In Use", null);
			case ESchPolyStatus.eCancelled: return CTranslator.TranslateInternal(ESchPolyStatus.eCancelled, "Cancelled", null);
			case ESchPolyStatus.eVoided: return CTranslator.TranslateInternal(ESchPolyStatus.eVoided, "Voided", null);
			case ESchPolyStatus.eNoShow: return CTranslator.TranslateInternal(ESchPolyStatus.eNoShow, "No Show", null);
			case ESchPolyStatus.eRescheduled: return CTranslator.TranslateInternal(ESchPolyStatus.eRescheduled, "Rescheduled", null);
			}
			return "<unknown>";
		}
		/// <summary>
		/// External Student Status
		/// </summary>
		public enum EExtStudentStatus {
			/// <summary>
			/// registered but not certified
			/// </summary>
			eNormal = 0, 
			/// <summary>
			/// passed certification
			/// </summary>
			ePassed = 10,
			/// <summary>
			/// Failed certification
			/// </summary>
			eFailed = 20, // client failed
			/// <summary>
			/// Account removed from list
			/// </summary>
			eDropped = 30,
		}
		/// <summary>
		/// Translated Student status - eExtClassStatus.eOpen, never set this lower - there is a bug, set it from NQScript
		/// </summary>
		/// <param name="inStatus">Status</param>
		/// <returns>Translated String</returns>
		public static string Status(EExtStudentStatus inStatus) {
			switch (inStatus) {
			// The zero value eNormal is shown as "Active" rather than "Normal".
			case EExtStudentStatus.eNormal: return CTranslator.TranslateInternal(EExtStudentStatus.eNormal, "Active", null);
			case EExtStudentStatus.eDropped: return CTranslator.TranslateInternal(EExtStudentStatus.eDropped, "Dropped", null);
			case EExtStudentStatus.ePassed: return CTranslator.TranslateInternal(EExtStudentStatus.ePassed, "Passed", null);
			case EExtStudentStatus.eFailed: return CTranslator.TranslateInternal(EExtStudentStatus.eFailed, "Failed", null);
			}
			return "Unknown";
		}

		/// <summary>
		/// External Class Status
		/// </summary>
		public enum EExtClassStatus {
			/// <summary>
			/// Students can be updated
			/// </summary>
			eOpen = 0, 
			/// <summary>
			/// In progress
			/// </summary>
			eInProgress = 10, 
			/// <summary>
			/// Closed
			/// </summary>
			eClosed = 20, 
			/// <summary>
			/// Cancelled
			/// </summary>
			eCancelled = 30,

		}
		/// <summary>
		/// External class Status
		/// </summary>
		/// <param name="inStatus">External class status</param>
		/// <returns>Translated string</returns>
		public static string Status(EExtClassStatus inStatus) {
			switch (inStatus) {
			// eOpen is 0, so an unset class status reads "Open". The other statuses are spaced in
			// tens.
			case EExtClassStatus.eOpen: return CTranslator.TranslateInternal(EExtClassStatus.eOpen, "Open", null);
			case EExtClassStatus.eInProgress: return CTranslator.TranslateInternal(EExtClassStatus.eInProgress, "In Progess", null);
			case EExtClassStatus.eClosed: return CTranslator.TranslateInternal(EExtClassStatus.eClosed, "Closed", null);
			case EExtClassStatus.eCancelled: return CTranslator.TranslateInternal(EExtClassStatus.eCancelled, "Cancelled", null);
			}
			return "Unknown";
		}

		// Special permitted answers when used with ECI -  Info ONLY,  Not a big deal
		/// <summary>
		/// Legal status
		/// </summary>
		[System.Flags]
		public enum ETestDefOptions {
			/// <summary>
			/// none
			/// </summary>
			eNone = 0,
			/// <summary>
			/// Can list in Polygraph Schools features - default, provide special list replacement in ECIConfig
			/// </summary>
			eDontReport = 0x00000001,    // Can list in Polygraph Schools features - default, provide special list replacement in ECIConfig
			/// <summary>
			/// DontScore
			/// </summary>
			eDontScore = 0x00000002,     // AutoScore on test output - default, override in process procedures to true to auto run autoscore
			/// <summary>
			/// Don;t Pretest
			/// </summary>
			eDontPreTest = 0x00000004,     // Is allowed to Pre-Test - default, override in process procedures to true to false to restrict
			/// <summary>
			/// Don't Posttest
			/// </summary>
			eDontPostTest = 0x00000008,    // Is allowed a Post-Test - default, override in process procedures to true to false to restrict
			/// <summary>
			/// Don't Export
			/// </summary>
			eDontExport = 0x00000010,    // Can be exported
			/// <summary>
			/// These options are combined as flags, so every member needs its own bit. The values
			/// between 0x10 and 0x400 are not assigned here.
			/// </summary>
			eRandRels = 0x00000400,    // randomize relevent questions inside
			eRandCntls = 0x00000800,    // randomize control questions
			/// <summary>
			/// This member's bit, 0x40000, lies above the three reverse-rotate bits listed below.
			/// Choosing a new value needs a check against the whole list, not just the neighbouring
			/// lines.
			/// </summary>
			eRandNues = 0x00040000,    // randomize neutrals between sections.

			/// <summary>
			/// The three rotate options use adjacent bits 0x1000 to 0x4000. Their reverse
			/// counterparts continue the run at 0x8000 to 0x20000.
			/// </summary>
			eRotateRels = 0x00001000,    // randomize questions the same way every time
			eRotateCtls = 0x00002000,    // Rotate Controls - default, but can be overridden in process procedures to false
			eRotateNeus = 0x00004000,		//	rotate neutral questions - except Pretest / Posttest

			eRevRotateRels = 0x00008000,
			eRevRotateCtls = 0x00010000,
			eRevRotateNeus = 0x00020000,
		};

		/// <summary>
		/// External Account Type
		/// </summary>
		public enum EFringeTypes {
			/// <summary>
			/// Text Box
			/// </summary>
			eText = 0,
			/// <summary>
			/// File upload
			/// </summary>
			eFile = 1,
			/// <summary>
			/// List of keys (school code???)
			/// </summary>
			eKey = 100,
			/// <summary>
			/// List of Contacts
			/// </summary>
			eContact = 101
		}
		/// <summary>
		/// translated string
		/// </summary>
		/// <param name="inType">External Account Type</param>
		/// <returns>translated string</returns>
		public static string FringeType(EFringeTypes inType) {
			switch (inType) {
			case EFringeTypes.eText: return CTranslator.TranslateInternal(EFringeTypes.eText, "Text", null);
			case EFringeTypes.eFile: return CTranslator.TranslateInternal(EFringeTypes.eFile, "File", null);
			// eKey and eContact use 100 and 101 and are matched by value, so a new type must not
			// reuse those numbers.
			case EFringeTypes.eKey: return CTranslator.TranslateInternal(EFringeTypes.eKey, "Key", null);
			case EFringeTypes.eContact: return CTranslator.TranslateInternal(EFringeTypes.eContact, "Contact", null);
			}
			// Any number outside the four defined types ends up here.
			return "<unknown>";
		}

		/// <summary>
		/// Option Rules for external accounts
		/// </summary>
		[System.Flags]
		public enum EFringeOptions {
			/// <summary>
			/// None
			/// </summary>
			eNone = 0,
			/// <summary>
			/// Is Required
			/// </summary>
			eMandatory = 1, 
			/// <summary>
			/// dep
			/// </summary>
			eDeprecated = 2, 
			/// <summary>
			/// For interface editors
			/// </summary>
			eWeb = 4,
			/// <summary>
			/// For Reports
			/// </summary>
			eReport = 8,
			/// <summary>
			/// Uppercase text answer
			/// </summary>
			eUppercase = 16,
			/// <summary>
			/// Defaulte from Contact record
			/// </summary>
			eRecordDefs = 32,
		}

		/// <summary>
		/// Translated string
		/// </summary>
		/// <param name="inOptions">Options</param>
		/// <returns>Translated string</returns>
		public static string FringeOptions(EFringeOptions inOptions) {
			// Each flag that is set appends its word and a trailing space. The result is therefore
			// empty when no listed flag is set, and otherwise ends with a space.
			string optStr = "";
			// Mandatory is written first by plain assignment, which works only because optStr is
			// still empty at this point. Moving this line after another append would drop the
			// earlier words.
			if ((inOptions & EFringeOptions.eMandatory) != 0) optStr = CTranslator.TranslateInternal(EFringeOptions.eMandatory, "Mandatory", null) + " " ;
			// Words appear in this fixed order rather than in order of bit value. For example,
			// Uppercase (16) is written after Record Defaults (32).
			if ((inOptions & EFringeOptions.eWeb) != 0) optStr = optStr + CTranslator.TranslateInternal(EFringeOptions.eWeb, "Web", null) + " ";
			if ((inOptions & EFringeOptions.eReport) != 0) optStr = optStr + CTranslator.TranslateInternal(EFringeOptions.eReport, "Report", null) + " ";
			if ((inOptions & EFringeOptions.eRecordDefs) != 0) optStr = optStr + CTranslator.TranslateInternal(EFringeOptions.eRecordDefs, "Record Defaults", null) + " ";
			if ((inOptions & EFringeOptions.eUppercase) != 0) optStr = optStr + CTranslator.TranslateInternal(EFringeOptions.eUppercase, "Uppercase", null) + " ";
			if ((inOptions & EFringeOptions.eDeprecated) != 0) optStr = optStr + CTranslator.TranslateInternal(EFringeOptions.eDeprecated, "Deprecated", null) + " ";
			return optStr;
		}

		/// <summary>
		/// Badge Scheduler statuses
		/// </summary>
		public enum EBadgeScheduleStatus {
			/// <summary>
			/// No an issue
			/// </summary>
			eNormal				= 0,
			/// <summary>
			/// Tentative
			/// </summary>
			eTentative			= 1,
			/// <summary>
			/// Complete
			/// </summary>
			eComplete			= 2,
			/// <summary>
			/// Cancelled
			/// </summary>
			eCancelled			= 3,
			/// <summary>
			/// No show
			/// </summary>
			eNoShow				= 4,
			/// <summary>
			/// No Show with partial stipend
			/// </summary>
			ePartialNoShow		= 5,
		};
		/// <summary>
		/// Translated Badge Scheduler status string
		/// </summary>
		/// <param name="inStatus">Status</param>
		/// <returns>Translated string</returns>
		public static string BadgeScheduleStatus(EBadgeScheduleStatus inStatus) {
			switch (inStatus) {
			case EBadgeScheduleStatus.eCancelled: return CTranslator.TranslateInternal(EBadgeScheduleStatus.eCancelled, "Cancelled", null);
			case EBadgeScheduleStatus.eComplete: return CTranslator.TranslateInternal(EBadgeScheduleStatus.eComplete, "Complete", null);
			// eNormal is the zero value, so an unset badge schedule status reads "Normal".
			case EBadgeScheduleStatus.eNormal: return CTranslator.TranslateInternal(EBadgeScheduleStatus.eNormal, "Normal", null);
			case EBadgeScheduleStatus.eNoShow: return CTranslator.TranslateInternal(EBadgeScheduleStatus.eNoShow, "No Show", null);
			case EBadgeScheduleStatus.ePartialNoShow: return CTranslator.TranslateInternal(EBadgeScheduleStatus.ePartialNoShow, "No Show (Partial)", null);
			case EBadgeScheduleStatus.eTentative: return CTranslator.TranslateInternal(EBadgeScheduleStatus.eTentative, "Tentative", null);
			}
			return "<unknown>";
		}

		/// <summary>
		/// External class options
		/// </summary>
		[System.Flags]
		public enum EExtClassOptions {
			/// <summary>
			/// None
			/// </summary>
			eNone = 0,
			/// <summary>
			/// Activation required for each button section.
			/// </summary>
			ePartial = 1 // along with ExtClassStatus, this will be replaced with sessions when ready.
		}


		/// <summary>
		/// Who can view the test and forward questions
		/// </summary>
		[System.Flags]
		public enum ETestAcessPerms {
			/// <summary>
			/// none
			/// </summary>
			eNone = 0,
			/// <summary>
			/// instructor
			/// </summary>
			eInstructor = 1
		}
	}
}
