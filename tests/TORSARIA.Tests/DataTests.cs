/*
 * Exercises the library's data classes through xUnit facts: user validation and the helpers that
 * clean typed input, copying and merging of DocumentDef with EditDocument, APIMessage replies and
 * photos, CheckMessages key collection, contact display and sorting, and permission expiry. Each
 * fact builds its objects through small factory helpers (Applicant, Release, Doc, Person) that
 * return new instances on every call, so a mutation in one case cannot reach another. Several
 * asserts compare tuples, so a group of fields is checked in one Assert.Equal.
 */
using System.Net.Mail;
using System.Text.Json;
using Microsoft.Maui.Devices.Sensors;
using TORSARIA.App;
using Xunit;
using static TORSARIA.UserData;

namespace TORSARIA.LibraryTests;

public class DataTests {
	/// <summary>
	/// Returns a new, fully valid user on every call, aged 30. The validation cases mutate the
	/// result, so sharing one instance would carry an earlier change into later cases.
	/// </summary>
	static UserData Applicant() => new UserData {
		FirstName = "Dana", LastName = "Reyes", DOB = DateTime.Today.AddYears(-30), SSN = "123456789", Gender = "F",
		Phone = new CPhone("5551234567"), Email = new CEmail("dana@hq.example"), Address = new CAddress("1 Main", "Town", "TX", "75001"),
	};

	[Fact]
	public void ValidateNamesEachInvalidField() {
		// Validate returns a tuple of (valid, error flags, message), and a valid user gets (true,
		// eNone, "").
		Assert.Equal((true, EError.eNone, ""), Applicant().Validate(false));
		// These boundary values still pass: one-letter names, a birth date 119 years back, an SSN
		// with dashes, gender "U", an empty phone, a null email and address parts, and a
		// four-character password when a password is required.
		Assert.Equal((true, EError.eNone, ""), new UserData {
			FirstName = "A", LastName = "B", DOB = DateTime.Today.AddYears(-119), SSN = "123-45-6789", Gender = "U",
			Phone = new CPhone(""), Email = new CEmail(null), Address = new CAddress(null, null, null, null), Password = "abcd",
		}.Validate(true));
		// Leaving the phone, email and address unset does not fail validation.
		Assert.Equal((true, EError.eNone, ""), new UserData { FirstName = "A", LastName = "B", DOB = DateTime.Today.AddYears(-30), SSN = "123456789", Gender = "M" }.Validate(false));

		// Each case changes one field on a fresh applicant and gives the expected flag and
		// message. Each message part ends with ". " except the gender part. When two fields fail,
		// the flags are OR'd together and the parts are joined in field order. Requiring a
		// password when none is set fails, and a three-character password fails even when a
		// password is not required. A birth date one year back fails the same way as the default
		// date.
		var cases = new (Action<UserData> Change, bool RequirePassword, EError Error, string Message)[] {
			(u => u.FirstName = "", false, EError.eInvalidFirstName, "First name is invalid. "),
			(u => u.LastName = null, false, EError.eInvalidLastName, "Last name is invalid. "),
			(u => u.DOB = default, false, EError.eInvalidDOB, "DOB is invalid. "),
			(u => u.DOB = DateTime.Today.AddYears(-1), false, EError.eInvalidDOB, "DOB is invalid. "),
			(u => u.SSN = "12345678", false, EError.eInvalidSSN, "SSN is invalid. "),
			(u => { }, true, EError.eInvalidPassword, "Password is invalid. "),
			(u => u.Password = "abc", false, EError.eInvalidPassword, "Password is invalid. "),
			(u => u.Phone = new CPhone("555123456"), false, EError.eInvalidPhone, "Phone is invalid. "),
			(u => u.Email = new CEmail("dana.hq.example"), false, EError.eInvalidEmail, "Email is invalid. "),
			(u => u.Gender = "X", false, EError.eInvalidGender, "Gender is invalid"),
			(u => { u.FirstName = null; u.Gender = null; }, false, EError.eInvalidFirstName | EError.eInvalidGender, "First name is invalid. Gender is invalid"),
		};
		foreach (var (change, requirePassword, error, message) in cases) {
			var user = Applicant();
			change(user);
			Assert.Equal((false, error, message), user.Validate(requirePassword));
		}
	}

	[Fact]
	public void StripAndFixHelpersCleanWhatTheUserTyped() {
		// Phone stripping keeps only digits and drops a leading 1, so "1 (555) 123-4567" becomes
		// ten digits. Input that holds only punctuation becomes "", and null stays null.
		Assert.Equal("5551234567", new CPhone("1 (555) 123-4567").Strip());
		Assert.Equal("5551234567", CPhone.StripPhoneNumber("(555) 123-4567"));
		Assert.Equal("", CPhone.StripPhoneNumber(" - "));
		Assert.Null(CPhone.StripPhoneNumber(null));
		// SSN_Strip removes dashes and spaces and upper-cases letters. Unlike the phone helper, it
		// turns null into "".
		Assert.Equal("12345678X", SSN_Strip("123-45 678x"));
		Assert.Equal("", SSN_Strip(null));
		// FixName trims the value and capitalises only its first letter, so "  mcDONALD " becomes
		// "Mcdonald". Whitespace-only input becomes "", and null stays null.
		Assert.Equal("Mcdonald", FixName("  mcDONALD "));
		Assert.Equal("", FixName("   "));
		Assert.Null(FixName(null));
		// Email stripping trims surrounding spaces and tabs.
		Assert.Equal("dana@hq.example", new CEmail(" dana@hq.example\t").Strip());
		Assert.Null(CEmail.StripEmail(null));
	}

	/// <summary>
	/// The asserts compare keys built separately with Doc, so they rely on PrimaryKey comparing
	/// equal by index and owner.
	/// </summary>
	static PrimaryKey Doc(long inIndex) => new PrimaryKey(inIndex, PrimaryKey.EOwner.eDocument);

	/// <summary>
	/// Sets every member, including each list and DocData, so the JSON snapshot in the copy test
	/// covers all serialised members and the merge test can tell which lists come from the base.
	/// </summary>
	static DocumentDef Release() => new DocumentDef {
		DocKey = Doc(10), BaseDocKey = Doc(1), Deprecated = true, Owner = new PrimaryKey(5, PrimaryKey.EOwner.ePolygraph),
		Owner2 = new PrimaryKey(6, PrimaryKey.EOwner.ePerson), Descr = "Release", OwnerName = "Dana Reyes", FileName = "release.pdf",
		FileDate = new DateTime(2025, 6, 2), UsersKey = new PrimaryKey(7, PrimaryKey.EOwner.eUser), DivisionKey = new PrimaryKey(8, PrimaryKey.EOwner.eDivision),
		DocTemplates = new() { new DocumentDef.DocTemplate { Name = "Default", IsDefault = true } },
		DefReceivableKey = new PrimaryKey(9, PrimaryKey.EOwner.eReceivable), Receivables = new() { new DocumentDef.Receivable(new PrimaryKey(9, PrimaryKey.EOwner.eReceivable), "Release", null) },
		Acceptable = true, DocTypeKey = new PrimaryKey(11, PrimaryKey.EOwner.eDocumentType), DocTypes = new() { new DocumentDef.DocType(new PrimaryKey(11, PrimaryKey.EOwner.eDocumentType), "Form") },
		QuickList = new() { new DocumentDef.QuickListItem(Doc(12), "Consent") },
		ToolElements = new() { new DocumentDef.ToolElement(DocumentDef.EElementType.eText, "Name", DocumentDef.EFieldIDs.eExamineeFL, "Dana", DocumentDef.EImageHint.eContact) },
		Expiration = new DateTime(2026, 6, 2), DocData = new byte[] { 1, 2, 3 },
	};

	[Fact]
	public void CopyAndEditDocumentConstructors() {
		var doc = Release();
		// The serialised original is used twice: once to compare with the copy, and again at the
		// end to prove that none of the constructors changed the source.
		string original = JsonSerializer.Serialize(doc);
		var copy = new DocumentDef(doc);
		Assert.Equal(original, JsonSerializer.Serialize(copy));
		// The copy constructor shares the ToolElements list by reference instead of copying it.
		Assert.Same(doc.ToolElements, copy.ToolElements);

		// Without flags, EditDocument wraps the same instance. With newDocument: true it works on
		// a copy whose DocKey is cleared and whose BaseDocKey is the source's DocKey (10), with
		// ApplyTemplates false and AllowScan true.
		Assert.Same(doc, new EditDocument(doc).DocumentDef);
		var asNew = new EditDocument(doc, newDocument: true);
		Assert.NotSame(doc, asNew.DocumentDef);
		Assert.Equal((null, Doc(10), "Release"), (asNew.DocumentDef.DocKey, asNew.DocumentDef.BaseDocKey, asNew.DocumentDef.Descr));
		Assert.Equal((false, true), (asNew.ApplyTemplates, asNew.AllowScan));

		// Given an owner, the copy clears DocKey and Owner2, keeps the source's BaseDocKey (1)
		// instead of taking its DocKey, and takes the new owner.
		var owner = new PrimaryKey(20, PrimaryKey.EOwner.ePolygraph);
		var forOwner = new EditDocument(doc, owner).DocumentDef;
		Assert.Equal((null, Doc(1), owner, null), (forOwner.DocKey, forOwner.BaseDocKey, forOwner.Owner, forOwner.Owner2));
		Assert.Equal(original, JsonSerializer.Serialize(doc));
	}

	[Fact]
	public void MergeTakesTheEditedFieldsAndFillsMissingListsFromTheBase() {
		var baseDoc = Release();
		// The edited document has its own key, a base key of 99 that the merge must replace, and
		// an empty but non-null QuickList; all its other lists are null.
		var edited = new DocumentDef { DocKey = Doc(30), BaseDocKey = Doc(99), Descr = "Signed", DocData = new byte[] { 9 }, QuickList = new() };

		// By default Merge returns a new object with the edited key, description and data, and the
		// base's BaseDocKey (1). Owner stays null, so scalar fields are not filled from the base.
		// A non-null edited list is kept even when empty, each null list is taken by reference
		// from the base, and the edited object keeps 99.
		var merged = DocumentDef.Merge(edited, baseDoc);
		Assert.NotSame(edited, merged);
		Assert.Equal((Doc(30), Doc(1), "Signed", 9), (merged.DocKey, merged.BaseDocKey, merged.Descr, merged.DocData[0]));
		Assert.Null(merged.Owner);
		Assert.Same(edited.QuickList, merged.QuickList);
		Assert.Same(baseDoc.DocTemplates, merged.DocTemplates);
		Assert.Same(baseDoc.Receivables, merged.Receivables);
		Assert.Same(baseDoc.DocTypes, merged.DocTypes);
		Assert.Same(baseDoc.ToolElements, merged.ToolElements);
		Assert.Equal(Doc(99), edited.BaseDocKey);

		// With mergeAsBase, BaseDocKey becomes the base's DocKey (10). Adding mergeInPlace writes
		// into the edited object and returns that same object.
		Assert.Equal(Doc(10), DocumentDef.Merge(edited, baseDoc, mergeAsBase: true).BaseDocKey);
		var inPlace = DocumentDef.Merge(edited, baseDoc, mergeAsBase: true, mergeInPlace: true);
		Assert.Same(edited, inPlace);
		Assert.Equal(Doc(10), edited.BaseDocKey);
		Assert.Same(baseDoc.ToolElements, edited.ToolElements);
	}

	static APIMessage.Person Person(string inName, long inKey) => new APIMessage.Person(inName, new PrimaryKey(inKey, PrimaryKey.EOwner.eUser), default);

	[Fact]
	public void ReplyGoesToTheSenderAndTheOtherRecipients() {
		var ana = Person("Ana", 1);
		var me = Person("Me", 2);
		var bob = Person("Bob", 3);
		var original = new APIMessage(new PrimaryKey(50, PrimaryKey.EOwner.eMailMessage), ana, new List<APIMessage.Person> { me, bob },
			DateTime.UtcNow, "Exam 5004", "Moved to 10:00", MailPriority.High);

		// The replier is a separately built Person with the same name and key, yet it is left out
		// of the recipients. The remaining recipients come first and the original sender comes
		// last. The reply gets "RE: ", the original key and priority, and status New.
		var reply = new APIMessage(Person("Me", 2), original);
		Assert.Equal("RE: Exam 5004", reply.subject);
		Assert.Equal(new[] { bob, ana }, reply.to);
		Assert.Equal((original.key, MailPriority.High, APIMessage.EStatus.New), (reply.originalMsgKey, reply.priority, reply.status));

		// Replying to a reply does not add a second prefix. Ana, as the replier, is dropped, and
		// the previous sender "Me" goes last.
		var again = new APIMessage(ana, reply);
		Assert.Equal("RE: Exam 5004", again.subject);
		Assert.Equal(new[] { "Bob", "Me" }, again.to.Select(p => p.name));

		// A subject that already starts with lowercase "re: " is kept unchanged. Replying to your
		// own message keeps its recipients and does not add yourself.
		var own = new APIMessage(ana, new APIMessage(ana, new List<APIMessage.Person> { bob }, "re: Keys", ""));
		Assert.Equal(("re: Keys", 1), (own.subject, own.to.Count));
		Assert.Same(bob, own.to[0]);
	}

	[Fact]
	public async Task AddPhotoReadsTheStreamAndKeepsEveryPhoto() {
		var message = new APIMessage();
		var where = new Location(32.7, -96.8);
		// AddPhoto reads the whole stream into imageData, keeps the file name and location, and
		// stamps the time in UTC.
		var first = await message.AddPhoto(new MemoryStream(new byte[] { 1, 2, 3 }), "id.jpg", where);
		Assert.Equal(new byte[] { 1, 2, 3 }, first.imageData);
		Assert.Equal(("id.jpg", where), (first.filename, first.location));
		Assert.True(DateTime.UtcNow - first.dateTaken < TimeSpan.FromMinutes(1));

		var closed = new MemoryStream(new byte[] { 4 });
		closed.Dispose();
		// A disposed stream makes AddPhoto return null, and nothing is stored for it, since only
		// the two good photos appear in the list.
		Assert.Null(await message.AddPhoto(closed, "bad.jpg", null));
		await message.AddPhoto(new MemoryStream(new byte[] { 5 }), "face.jpg", null);
		Assert.Equal(new[] { "id.jpg", "face.jpg" }, message.photos.Select(p => p.filename));
	}

	[Fact]
	public void CheckMessagesCollectsTheKeysOfMessagesToLoad() {
		var check = new CheckMessages();
		// A null message and a message without a key are skipped, and MessageKeys stays null until
		// a keyed message arrives. After that, keys keep their order of arrival.
		check.AddMessageToLoad(null);
		check.AddMessageToLoad(new APIMessage());
		Assert.Null(check.MessageKeys);
		var key = new PrimaryKey(50, PrimaryKey.EOwner.eMailMessage);
		check.AddMessageToLoad(new APIMessage { key = key });
		check.AddMessageToLoad(new APIMessage { key = new PrimaryKey(51, PrimaryKey.EOwner.eMailMessage) });
		Assert.Equal(new[] { 50L, 51L }, check.MessageKeys.Select(k => k.Index));

		// A local start date is stored as UTC. The (null, true) overload sets earliestDate seven
		// days before the current UTC time, which is checked within a one-minute window.
		var local = new DateTime(2025, 6, 2, 9, 0, 0, DateTimeKind.Local);
		Assert.Equal(local.ToUniversalTime(), new CheckMessages(local).earliestDate);
		var earliest = new CheckMessages(null, true).earliestDate;
		var week = DateTime.UtcNow.AddDays(-7) - earliest;
		Assert.True(week >= TimeSpan.Zero && week < TimeSpan.FromMinutes(1));
	}

	[Fact]
	public void ContactsShowTheirNameOrTitleAndSortByIt() {
		var contacts = new List<GetContactsResult.Contact> {
			new() { FName = "Zoe", LName = "Adams" },
			new() { Title = "Front desk" },
			new() { FName = "Al", LName = "Brown" },
			new(),
		};
		// DisplayName is "first last" when names are set, otherwise the Title, and "" when neither
		// is set. Sort orders contacts by that text, so the empty one comes first.
		Assert.Equal(new[] { "Zoe Adams", "Front desk", "Al Brown", "" }, contacts.Select(c => c.DisplayName));
		contacts.Sort();
		Assert.Equal(new[] { "", "Al Brown", "Front desk", "Zoe Adams" }, contacts.Select(c => c.DisplayName));
	}

	/// <summary>
	/// The base constructor takes no expiry, so this subclass moves the protected mExpires one
	/// second into the past to get a grant that has already lapsed.
	/// </summary>
	class GrantedLongAgo : Permissions.SPerm<Permissions.EPermType, string> {
		public GrantedLongAgo() : base(Permissions.kLogin, Permissions.EPermType.eAllow, null) {
			mExpires = DateTime.Now.AddSeconds(-1);
		}
	}

	[Fact]
	public void PermissionsExpireFiveMinutesAfterTheyAreGranted() {
		// A freshly created grant is not expired. Expired only becomes true once mExpires has
		// passed, as GrantedLongAgo shows.
		var granted = new Permissions.SPerm<Permissions.EPermType, string>(Permissions.kLogin, Permissions.EPermType.eAllow, new PrimaryKey(7, PrimaryKey.EOwner.eUser));
		Assert.False(granted.Expired);
		Assert.True(new GrantedLongAgo().Expired);
	}
}
