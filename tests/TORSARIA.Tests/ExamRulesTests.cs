/*
 * Checks the statically imported lookup and formatting helpers and PaymentInfo: the lock-status
 * name chosen from combined flags, enum-to-text tables and their fallbacks for unlisted values,
 * test type names, unit display with conversion to larger units, polygraph question
 * classification, the listing of fringe option flags, and the defaults of new payments. Theories
 * pair one input with the exact expected string, so any change to wording or spelling in the
 * library breaks them.
 */
using TORSARIA.Accounting;
using Xunit;
using static TORSARIA.Tests;

namespace TORSARIA.LibraryTests;

public class ExamRulesTests {
	/// <summary>
	/// When several flags are set, Status names the furthest step in this order: Voided, Cancelled,
	/// Offline, Posttest, Exam, Pre-test, In-Progress, WebApp, Checked-In, Movie, Logged-In.
	/// eVideoRecording alone maps to no step and gives "Unknown".
	/// </summary>
	[Theory]
	[InlineData(ELockStatus.eOpen, "Open")]
	[InlineData(ELockStatus.eVoided | ELockStatus.eCancelled | ELockStatus.eComplete, "Voided")]
	[InlineData(ELockStatus.eCancelled | ELockStatus.eComplete, "Cancelled")]
	[InlineData(ELockStatus.eNoShow, "No Show")]
	[InlineData(ELockStatus.eExamStarted, "Complete")]
	[InlineData(ELockStatus.eOffline | ELockStatus.ePostTestComplete, "Offline")]
	[InlineData(ELockStatus.ePostTestComplete | ELockStatus.eExamComplete | ELockStatus.eCheckedIn, "Posttest Complete")]
	[InlineData(ELockStatus.eExamComplete | ELockStatus.ePretestComplete, "Exam Complete")]
	[InlineData(ELockStatus.ePretestComplete | ELockStatus.eInProgress | ELockStatus.eCheckedIn, "Pre-test Complete")]
	[InlineData(ELockStatus.eInProgress | ELockStatus.eCheckedIn, "In-Progress")]
	[InlineData(ELockStatus.eExaminerWeb | ELockStatus.eCheckedIn, "WebApp")]
	[InlineData(ELockStatus.eCheckedIn | ELockStatus.eMovie | ELockStatus.eLoggedIn, "Checked-In")]
	[InlineData(ELockStatus.eMovie | ELockStatus.eLoggedIn, "Movie")]
	[InlineData(ELockStatus.eLoggedIn, "Logged-In")]
	[InlineData(ELockStatus.eVideoRecording, "Unknown")]
	public void LockStatusNamesTheFurthestStepReached(ELockStatus inStatus, string inExpected) {
		Assert.Equal(inExpected, Status(inStatus));
	}

	[Fact]
	public void NameStringsAndTheirUnknownFallbacks() {
		// Each helper has its own fallback for a value outside its table: "<Unknown>", "Unknown",
		// "Unknown Code" or "Unknown Type". eMaxPretest also gets "Unknown Type", so that member
		// has no name.
		Assert.Equal("Polygraph Schedule Change (internal)", EventMessage(ETestEvents.ePolygraphReScheduledInt));
		Assert.Equal("<Unknown>", EventMessage((ETestEvents)13));
		Assert.Equal("Check-in", TestLogging(ETestLogging.eCheckIn));
		Assert.Equal("Unknown", TestLogging((ETestLogging)4));
		Assert.Equal("No Deception Indicated", DefInstCode(EInstCode.eTruthful));
		Assert.Equal("Unknown Code", DefInstCode((EInstCode)7));
		Assert.Equal("Super Dampening", QuestionTypeName(EQuestionTypes.eExamSDampening));
		Assert.Equal("Unknown Type", QuestionTypeName(EQuestionTypes.eMaxPretest));
		Assert.Equal(("Not Applicable", "Passed or Failed"), (CheckIf(ETestDepCheckIf.eNotApplicable), CheckIf(ETestDepCheckIf.ePassOrFail)));
		Assert.Equal("Unknown", CheckIf((ETestDepCheckIf)7));
		Assert.Equal("Can Process", FailureCode(EFailureCode.eCanProcess));
		Assert.Equal("Rescheduled", Status(ESchPolyStatus.eRescheduled));
		Assert.Equal("In Progess", Status(EExtClassStatus.eInProgress));
		Assert.Equal("Active", Status(EExtStudentStatus.eNormal));
		Assert.Equal("Contact", FringeType(EFringeTypes.eContact));
		Assert.Equal("No Show (Partial)", BadgeScheduleStatus(EBadgeScheduleStatus.ePartialNoShow));
	}

	/// <summary>
	/// TypeName ignores eTopLevel when other bits are set, and eTopLevel alone gives "Generic
	/// Test". Two type flags together give "Unknown Type", so the rest of the value must match a
	/// single entry.
	/// </summary>
	[Theory]
	[InlineData(ETestTypes.eTopLevel, "Generic Test")]
	[InlineData(ETestTypes.eSubTest, "Sub-test")]
	[InlineData(ETestTypes.ePolygraph | ETestTypes.eTopLevel, "Polygraph Exam")]
	[InlineData(ETestTypes.eTTPolygraph | ETestTypes.eTopLevel, "TeleTester Polygraph")]
	[InlineData(ETestTypes.eEyeDetect, "EyeDetect")]
	[InlineData(ETestTypes.eQuestionnaire | ETestTypes.eContEd, "Unknown Type")]
	public void TypeNameIgnoresTheTopLevelFlag(ETestTypes inType, string inExpected) {
		Assert.Equal(inExpected, TypeName(inType));
	}

	/// <summary>
	/// eUndefined shows only the number, and eCustom picks the singular for 1 and the plural
	/// otherwise. Larger units replace smaller ones: 75 days shows "2 Months", 800 days "2 Years"
	/// and 912 days "2½ Years"; 17 months shows "1 Year" and 30 months "2½ Years". A half is shown
	/// only for years, otherwise the value is rounded down.
	/// </summary>
	[Theory]
	[InlineData(EQuestionUnitType.eUndefined, 7, null, null, "7")]
	[InlineData(EQuestionUnitType.eCustom, 1, "Cup", "Cups", "1 Cup")]
	[InlineData(EQuestionUnitType.eCustom, 3, "Cup", "Cups", "3 Cups")]
	[InlineData(EQuestionUnitType.eDays, 1, null, null, "1 Day")]
	[InlineData(EQuestionUnitType.eDays, 30, null, null, "30 Days")]
	[InlineData(EQuestionUnitType.eDays, 75, null, null, "2 Months")]
	[InlineData(EQuestionUnitType.eDays, 360, null, null, "1 Year")]
	[InlineData(EQuestionUnitType.eDays, 800, null, null, "2 Years")]
	[InlineData(EQuestionUnitType.eDays, 912, null, null, "2½ Years")]
	[InlineData(EQuestionUnitType.eMonths, 11, null, null, "11 Months")]
	[InlineData(EQuestionUnitType.eMonths, 17, null, null, "1 Year")]
	[InlineData(EQuestionUnitType.eMonths, 30, null, null, "2½ Years")]
	[InlineData(EQuestionUnitType.eYears, 1, null, null, "1 Year")]
	public void DisplayConvertsToTheLargestFittingUnit(EQuestionUnitType inUnits, int inValue, string inSingular, string inPlural, string inExpected) {
		Assert.Equal(inExpected, Display(inUnits, inValue, inSingular, inPlural));
	}

	[Fact]
	public void PolygraphQuestionsAreTheExamTypes() {
		var polygraph = new[] { EQuestionTypes.eExamControl, EQuestionTypes.eExamRelevant, EQuestionTypes.eExamSRelevant,
			EQuestionTypes.eExamSDampening, EQuestionTypes.eInformational, EQuestionTypes.eIrrelevant };
		// Loops over every member of the enum, so any question type added later must either be
		// added to the six listed here or make IsPolygraphQuestion return false.
		foreach (var type in Enum.GetValues<EQuestionTypes>())
			Assert.Equal(polygraph.Contains(type), IsPolygraphQuestion(type));
	}

	[Fact]
	public void FringeOptionsListsEachSetOptionOnce() {
		// Each set flag adds its name plus a trailing space, in a fixed order that does not depend
		// on how the flags were combined. eNone gives "".
		Assert.Equal("", FringeOptions(EFringeOptions.eNone));
		Assert.Equal("Web ", FringeOptions(EFringeOptions.eWeb));
		var all = EFringeOptions.eMandatory | EFringeOptions.eDeprecated | EFringeOptions.eWeb | EFringeOptions.eReport | EFringeOptions.eUppercase | EFringeOptions.eRecordDefs;
		Assert.Equal("Mandatory Web Report Record Defaults Uppercase Deprecated ", FringeOptions(all));
	}

	[Fact]
	public void PaymentTypeNamesAndTheDepositStatusOfANewPayment() {
		Assert.Equal("Credit Card", PaymentInfo.PaymentType(PaymentInfo.EPaymentType.eCreditCard));
		Assert.Equal("Split", PaymentInfo.PaymentType(PaymentInfo.EPaymentType.eSplit));
		Assert.Equal("Unknown", PaymentInfo.PaymentType((PaymentInfo.EPaymentType)5));

		var by = new PrimaryKey(4, PrimaryKey.EOwner.ePerson);
		// The card payment passes false as the final argument and gets Ignored. The cash payment
		// passes true and gets NotDeposited.
		var card = new PaymentInfo(by, "Exam", PaymentInfo.EPaymentType.eCreditCard, 120m, null, "", DateTime.Today, false);
		var cash = new PaymentInfo(by, "Exam", PaymentInfo.EPaymentType.eCash, 120m, null, "", DateTime.Today, true);
		Assert.Equal((PaymentInfo.EDepositStatus.Ignored, "Credit Card"), (card.DepositStatus, card.PaymentTypeStr));
		Assert.Equal((PaymentInfo.EDepositStatus.NotDeposited, "Cash"), (cash.DepositStatus, cash.PaymentTypeStr));

		// The short constructor leaves the type as eNone, shown as "None", and stamps DatePaid
		// with the local current time.
		var open = new PaymentInfo(by, "Exam", true);
		Assert.Equal((PaymentInfo.EDepositStatus.NotDeposited, PaymentInfo.EPaymentType.eNone, "None"), (open.DepositStatus, open.Type, open.PaymentTypeStr));
		Assert.True(DateTime.Now - open.DatePaid < TimeSpan.FromMinutes(1));
	}
}
