/*
 * Checks how CLang finds a language by enum value or culture code and compares languages, then how
 * CTranslation finds, creates and clones the translations of one owner. The shared English and
 * Spanish instances from CLang are the only languages GetLanguages lists. Translations made from a
 * saved key count as stored, while those FindOrCreateTranslation or NewTranslation make are
 * CNewTranslation objects marked New.
 */
using System.Globalization;
using Xunit;
using static TORSARIA.CLang;

namespace TORSARIA.LibraryTests;

public class LanguageTests {
	[Fact]
	public void GetLanguageFindsByEnumAndCode() {
		// Lookup by enum returns the shared instance and eUnknown finds nothing; a regional code
		// such as "es-MX" still resolves to Spanish, while passing false makes an unknown code
		// return null.
		Assert.Same(Spanish, GetLanguage(ELang.eSpanish));
		Assert.Null(GetLanguage(ELang.eUnknown));
		Assert.Same(English, GetLanguage("en"));
		Assert.Same(Spanish, GetLanguage("es-MX"));
		Assert.Null(GetLanguage("fr-CA", false));

		// Without false, an unknown code yields a new eUnknown language whose code and culture are
		// "fr-CA" and whose name is the culture's display name; it is not added to GetLanguages,
		// which keeps English then Spanish.
		var french = GetLanguage("fr-CA");
		Assert.Equal((ELang.eUnknown, "fr-CA", "fr-CA"), (french.Lang, french.Code, french.Culture.Name));
		Assert.Equal(french.Culture.DisplayName, french.Name);
		Assert.DoesNotContain(french, GetLanguages());
		Assert.Equal(new[] { English, Spanish }, GetLanguages());
	}

	[Fact]
	public void LanguagesAreEqualByCodeOrByLanguage() {
		// Equality holds when the language enum matches, even if the codes ("en-GB", "en-US") or
		// names differ.
		Assert.True(English == new CLang(ELang.eEnglish, "en-GB", "British"));
		Assert.True(English == new CLang(CultureInfo.GetCultureInfo("en")));
		Assert.True(English.Equals(new CLang(ELang.eEnglish, "en-US", CultureInfo.GetCultureInfo("en-US"))));
		Assert.True(English != Spanish && !English.Equals(Spanish));
		// The operators accept null on either side, and two nulls compare equal.
		Assert.True(English != null && null != English && (CLang)null == null);
		Assert.False(English.Equals("en"));
	}

	/// <summary>
	/// A key owned by eTranslation makes the translation a stored one, so New stays false.
	/// </summary>
	static CTranslation Saved(CLang inLang, string inText, long inKey) => new CTranslation(inLang, inText, new PrimaryKey(inKey, PrimaryKey.EOwner.eTranslation));

	[Fact]
	public void FindOrCreateReturnsTheLanguagesTranslationOrAddsANewOne() {
		var owner = new PrimaryKey(3, PrimaryKey.EOwner.eTestQuestion);
		var english = Saved(English, "Yes", 1);
		var list = new List<CTranslation> { english };

		// Matching goes by language equality, so "en-US" finds the English entry; a null list
		// gives null rather than throwing.
		Assert.Same(english, CTranslation.FindTranslation(list, GetLanguage("en-US")));
		Assert.Null(CTranslation.FindTranslation(list, Spanish));
		Assert.Null(CTranslation.FindTranslation(null, English));
		Assert.Same(english, CTranslation.FindOrCreateTranslation(list, English, PrimaryKey.EOwner.eTestQuestion, owner));

		// For a missing language a CNewTranslation is appended to the list, with empty text, the
		// owner key and no TranslationKey yet.
		var spanish = Assert.IsType<CNewTranslation>(CTranslation.FindOrCreateTranslation(list, Spanish, PrimaryKey.EOwner.eTestQuestion, owner, "tag"));
		Assert.Equal(new[] { english, spanish }, list);
		Assert.True(spanish.New && !english.New);
		Assert.Equal(("", owner), (spanish.Translation, spanish.OwnerKey));
		Assert.Null(spanish.TranslationKey);
		Assert.Same(Spanish, spanish.Language);

		// With no list there is nothing to search or append to, yet a new translation is still
		// returned.
		var unlisted = CTranslation.FindOrCreateTranslation(null, Spanish, PrimaryKey.EOwner.eTestQuestion, "tag");
		Assert.True(unlisted.New);
		// A stored translation needs a key: null throws a plain Exception.
		Assert.Throws<Exception>(() => new CTranslation(English, "Yes", null));
	}

	[Fact]
	public void CloneCopiesEachTranslationAndKeepsNewOnesNew() {
		var owner = new PrimaryKey(3, PrimaryKey.EOwner.eTestQuestion);
		var english = Saved(English, "Yes", 1);
		english.Deleted = true;
		var list = new List<CTranslation> { english, CTranslation.NewTranslation(Spanish, "Sí", PrimaryKey.EOwner.eTestQuestion, owner) };
		// Setting Deleted does not mark the translation Changed.
		Assert.False(english.Changed);

		// Each entry is copied into a new object keeping key, language and Deleted, and a
		// CNewTranslation stays that type with its owner key.
		var clone = CTranslation.Clone(list);
		Assert.Equal(2, clone.Count);
		Assert.NotSame(english, clone[0]);
		Assert.Equal(("Yes", english.TranslationKey, English, true, false), (clone[0].Translation, clone[0].TranslationKey, clone[0].Language, clone[0].Deleted, clone[0].New));
		var spanish = Assert.IsType<CNewTranslation>(clone[1]);
		Assert.Equal(("Sí", owner), (spanish.Translation, spanish.OwnerKey));

		// Editing the clone marks it Changed, a single-item Clone keeps that flag, and the
		// original's text and flag are untouched.
		clone[0].Translation = "Sí";
		Assert.True(clone[0].Changed);
		Assert.True(CTranslation.Clone(clone[0]).Changed);
		Assert.Equal("Yes", english.Translation);
		Assert.False(english.Changed);
		Assert.Null(CTranslation.Clone((List<CTranslation>)null));
	}
}
