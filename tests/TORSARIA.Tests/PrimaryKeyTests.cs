/*
 * Checks PrimaryKey: construction from each stored index form, equality by index and owner,
 * comparison with a bare owner or index, BuildList output, owner names and ToString, and JSON
 * round trips with web defaults, both of keys alone and of request messages that carry them.
 */
using System.Collections;
using System.Data;
using System.Text.Json;
using Xunit;
using static TORSARIA.PrimaryKey;

namespace TORSARIA.LibraryTests;

public class PrimaryKeyTests {
	/// <summary>
	/// One row whose PK_Index is 41 and UserID 42.
	/// </summary>
	static DataTable KeyTable() {
		var table = new DataTable();
		table.Columns.Add("PK_Index", typeof(long));
		table.Columns.Add("UserID", typeof(int));
		table.Rows.Add(41L, 42);
		return table;
	}

	[Fact]
	public void KeysAreMadeFromEveryStoredIndexForm() {
		var table = KeyTable();
		var row = table.Rows[0];
		// Each form and its expected index: ints and longs as is, a numeric string parsed, a
		// decimal truncated (8.9 gives 8), a row or row view read from PK_Index, DBNull and null
		// as 0, and another key's index with the owner given here replacing its own.
		var fromObjects = new (object Value, long Index)[] {
			(5L, 5), (6, 6), ("7", 7), (8.9m, 8), (row, 41), (table.DefaultView[0], 41),
			(DBNull.Value, 0), (null, 0), (new PrimaryKey(9, EOwner.eClient), 9),
		};
		foreach (var (value, index) in fromObjects) {
			var key = new PrimaryKey(value, EOwner.eUser);
			Assert.Equal((index, EOwner.eUser), (key.Index, key.Owner));
		}
		Assert.Equal(42, new PrimaryKey(row, "UserID", EOwner.eUser).Index);
		// A double such as 1.5 throws a plain Exception with this message, while a non-numeric
		// string fails in parsing with FormatException.
		Assert.Equal("PrimaryKey - Invalid format", Assert.Throws<Exception>(() => new PrimaryKey(1.5, EOwner.eUser)).Message);
		Assert.Throws<FormatException>(() => new PrimaryKey("x7", EOwner.eUser));
	}

	[Fact]
	public void KeysCompareByIndexAndOwner() {
		// An int and a long with the same index and owner are equal and hash alike.
		var key = new PrimaryKey(5, EOwner.eUser);
		var same = new PrimaryKey(5L, EOwner.eUser);
		var otherOwner = new PrimaryKey(5, EOwner.eClient);
		PrimaryKey none = null;

		Assert.True(key == same && !(key != same) && key.Equals(same));
		Assert.Equal(key.GetHashCode(), same.GetHashCode());
		Assert.True(key != otherOwner && !key.Equals(otherOwner));
		Assert.True(none == (PrimaryKey)null && key != none && none != key && !key.Equals(null));
		// Against a bare owner only the owner is compared and against a long only the index; a
		// null key equals neither.
		Assert.True(key == EOwner.eUser && key != EOwner.eClient && none != EOwner.eUser);
		Assert.True(key.Is(EOwner.eUser) && !key.Is(EOwner.eClient));
		Assert.True(key == 5L && key != 6L && none != 5L);
		Assert.Single(new HashSet<PrimaryKey> { key, same });
	}

	[Fact]
	public void BuildListJoinsIndexesInParentheses() {
		// Owners are ignored: indexes are joined with ", " inside parentheses, and an empty or
		// null input gives "()".
		var keys = new[] { new PrimaryKey(1, EOwner.eUser), new PrimaryKey(2, EOwner.eUser), new PrimaryKey(3, EOwner.eClient) };
		Assert.Equal("(1, 2, 3)", BuildList(new ArrayList(keys)));
		Assert.Equal("(1, 2, 3)", BuildList<PrimaryKey>(keys));
		Assert.Equal("(1, 2, 3)", BuildList(keys.ToList()));
		Assert.Equal("()", BuildList(new List<PrimaryKey>()));
		Assert.Equal("()", BuildList((ArrayList)null));
		Assert.Equal("()", BuildList<PrimaryKey>((IEnumerable<PrimaryKey>)null));

		var holders = new object[] { keys[0], "no key", keys[2] };
		// The selector's null results are skipped, and a selector returning lists has them
		// flattened, skipping a null list.
		Assert.Equal("(1, 3)", BuildList<PrimaryKey>(holders, o => o as PrimaryKey));
		Assert.Equal("(1, 2, 3)", BuildList<PrimaryKey>(new object[] { 1, 2 },
			o => (int)o == 1 ? new List<PrimaryKey> { keys[0] } : new List<PrimaryKey> { keys[1], keys[2] }));
		Assert.Equal("(2)", BuildList<PrimaryKey>(new object[] { 1, 2 }, o => (int)o == 1 ? null : new List<PrimaryKey> { keys[1] }));
	}

	[Fact]
	public void OwnerNamesAndToString() {
		// ToString gives the index, " | " and the owner's name; OwnerStr falls back to "Unknown"
		// for eUnknown and undefined values, and every other owner has its own name.
		Assert.Equal("12 | Scheduled Polygraph", new PrimaryKey(12, EOwner.eSchPolygraph).ToString());
		Assert.Equal("Examiner", OwnerStr(EOwner.eTestExaminer));
		Assert.Equal("Unknown", OwnerStr(EOwner.eUnknown));
		Assert.All(Enum.GetValues<EOwner>().Where(o => o != EOwner.eUnknown), o => Assert.NotEqual("Unknown", OwnerStr(o)));
		Assert.Equal("Unknown", OwnerStr((EOwner)12345));
	}

	[Fact]
	public void KeysRoundTripThroughTheRequestersJson() {
		var options = new JsonSerializerOptions(JsonSerializerDefaults.Web);
		var key = new PrimaryKey(123456789012, EOwner.eTestSeries);
		string json = JsonSerializer.Serialize(key, options);
		// Web defaults give camelCase names, and the owner is written as its enum number.
		Assert.Equal("{\"index\":123456789012,\"owner\":8}", json);
		Assert.Equal(key, JsonSerializer.Deserialize<PrimaryKey>(json, options));

		var request = JsonSerializer.Deserialize<GetContacts>(JsonSerializer.Serialize(new GetContacts(key), options), options);
		Assert.Equal(key, request.Key);

		// messages read through their constructor, whose parameters name the fields they set
		foreach (object message in new object[] { new ExamQuestions(key, key), new ModifyQuestion(key), new PersonDetail(key), new SaveResponse(key),
		                                          new SetExamLanguage(key, key), new SetPersonPhoto(key), new CheckInForExam(key), new CheckInForExamResult(key) }) {
			// Each message must serialize the same after being read back, showing the constructor
			// restores every field.
			string sent = JsonSerializer.Serialize(message, options);
			Assert.Equal(sent, JsonSerializer.Serialize(JsonSerializer.Deserialize(sent, message.GetType(), options), options));
		}
	}
}
