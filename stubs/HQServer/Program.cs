// Stands in for the HQ server and for the local support station (scanner, document signing pad, file saving)
// where neither can be had: one small ASP.NET Core program that answers the app's requests on the address
// given with --urls. Every request is a JSON POST to /api/Users/{APIUri} (/api/HealthCheck for the health
// check), read into and answered with the TORSARIA library's own request and result classes. Answers are
// computed from hqdata.json (beside this file; --data FILE names another) and from what earlier requests
// changed, kept in memory only. The HQ server's requests need the login cookie (without it: 401, empty body).
// The support station's requests need no login: a scan answers the first file put in the --scans folder that
// no earlier scan answered; a document to sign comes back signed on the second check; SaveFile writes into
// the --out folder (both default to folders under the system's temporary folder).
using System.IO.Compression;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using TORSARIA;
using TORSARIA.Accounting;
using static TORSARIA.Tests;
using Key = TORSARIA.PrimaryKey;
using O = TORSARIA.PrimaryKey.EOwner;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme).AddCookie(options =>
{
	options.Events.OnRedirectToLogin = context => { context.Response.StatusCode = StatusCodes.Status401Unauthorized; return Task.CompletedTask; };
	options.Events.OnRedirectToAccessDenied = context => { context.Response.StatusCode = StatusCodes.Status403Forbidden; return Task.CompletedTask; };
});
builder.Services.AddAuthorization();
var app = builder.Build();
app.UseAuthentication();
app.UseAuthorization();

Db db = JsonSerializer.Deserialize<Db>(File.ReadAllText(app.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "hqdata.json")), JsonSerializerOptions.Web);
string scanDir = Directory.CreateDirectory(app.Configuration["scans"] ?? Path.Combine(Path.GetTempPath(), "HQServer", "scans")).FullName;
string outDir = Directory.CreateDirectory(app.Configuration["out"] ?? Path.Combine(Path.GetTempPath(), "HQServer", "out")).FullName;
long nextKey = 90000;
var scans = new Dictionary<string, Scan>();
var taken = new HashSet<string>();
var edits = new Dictionary<string, Edit>();
var documents = new Dictionary<long, DocumentDef>();

Person PersonOf(Key k) => db.People.FirstOrDefault(p => p.Key == k?.Index);
User UserOf(long key) => db.Users.FirstOrDefault(u => u.Key == key);
Location LocationOf(long key) => db.Locations.FirstOrDefault(l => l.Key == key);
Exam ExamOf(Key k) => db.Exams.FirstOrDefault(x => x.Key == k?.Index);
bool Has(Exam x, ELockStatus flag) => ((ELockStatus)x.Locked & flag) != 0;
bool Live(Exam x) => !Has(x, ELockStatus.eCancelled | ELockStatus.eVoided | ELockStatus.eNoShow);
Key K(long index, O owner) => index == 0 ? null : new Key(index, owner);

void Post<T>(string uri, Func<T, object> answer, bool login = true)
{
	var endpoint = app.MapPost(uri.StartsWith('/') ? "/api" + uri : "/api/Users/" + uri, (T request) => { lock (db) return answer(request) ?? Results.NotFound(); });
	if (login)
		endpoint.RequireAuthorization();
}

// ---- the HQ server
Post<HealthCheck>("/HealthCheck", r => new HealthCheckResult(-1, db.Version), false);

app.MapPost("/api/Users/Login", async (Login r, HttpContext context) =>
{
	User user;
	lock (db)
		user = db.Users.FirstOrDefault(u => r.UserKey != null ? u.Key == r.UserKey.Index
		                                                      : string.Equals(u.Agency, r.AgencyCode, StringComparison.OrdinalIgnoreCase)
		                                                        && string.Equals(u.Login, r.Username, StringComparison.OrdinalIgnoreCase));
	if (user == null || user.Password != r.Password)
		return Results.Json(new LoginResult(null, null, null, System.Net.HttpStatusCode.Unauthorized), statusCode: StatusCodes.Status401Unauthorized);
	var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, user.Key.ToString()), new Claim(ClaimTypes.Name, user.Login) },
	                                  CookieAuthenticationDefaults.AuthenticationScheme);
	await context.SignInAsync(new ClaimsPrincipal(identity));
	return Results.Json(new LoginResult(K(user.Key, O.eUser), user.First, user.Last, System.Net.HttpStatusCode.OK) { Perms = user.Perms.ToList() });
});

app.MapPost("/api/Users/Logout", async (Logout r, HttpContext context) =>
{
	await context.SignOutAsync();
	return new LogoutResult(r.Key);
});

Post<ExamData>("ExamData", r => new ExamDataResult
{
	Exams = db.Exams.Where(x => r.ExamDate is DateTime day ? x.When.Date == day.Date
	                                                       : x.When.Date < DateTime.Today && Live(x) && !Has(x, ELockStatus.eCheckedIn))
	                .Where(x => string.IsNullOrWhiteSpace(r.SearchText) || Names(x).Contains(r.SearchText.Trim(), StringComparison.OrdinalIgnoreCase))
	                .OrderBy(x => x.When).Select(Entry).ToList()
});

Post<ExamDetail>("ExamDetail", r => ExamOf(r.TestSeriesKey) is not Exam x ? null : new ExamDetailResult
{
	TestSeriesKey = K(x.Key, O.eTestSeries), ScheduledKey = K(x.ScheduleKey, O.eSchPolygraph), Locked = (ELockStatus)x.Locked,
	TestTypeKey = K(x.TestTypeKey, O.eTestType), TestTypeName = x.TestType, ClientKey = K(x.ClientKey, O.eClient), ClientName = x.Client,
	ExaminerKey = K(x.Examiner, O.eUser), ExaminerName = UserOf(x.Examiner)?.Name, Language = CLang.GetLanguage(x.Language),
	ExamineeKey = K(x.Person, O.ePerson), ExamineeFName = PersonOf(K(x.Person, O.ePerson))?.First,
	ExamineeMName = PersonOf(K(x.Person, O.ePerson))?.Middle, ExamineeLName = PersonOf(K(x.Person, O.ePerson))?.Last,
	ExamDate = Has(x, ELockStatus.eCheckedIn) ? x.CheckedIn ?? x.When : null, ScheduledDate = x.When,
	LocationKey = K(x.Location, O.eLocationEntry), LocationName = LocationOf(x.Location)?.Name, Comments = x.Notes,
	PaymentKey = K(x.PaymentKey, O.ePayment)
});

Post<ExamHistory>("ExamHistory", r =>
{
	var result = new ExamHistoryResult(r.PersonKey);
	result.HistoricalExams.AddRange(db.Exams.Where(x => x.Person == r.PersonKey?.Index && x.Key != r.CurrentTestSeries?.Index).OrderBy(x => x.When)
		.Select(x => new ExamHistoryResult.HistoricalExam
		{
			TestSeriesKey = K(x.Key, O.eTestSeries), ExamDate = x.When, ClientKey = K(x.ClientKey, O.eClient), ClientName = x.Client,
			ExaminerKey = K(x.Examiner, O.eUser), ExaminerName = UserOf(x.Examiner)?.Name, TestTypeKey = K(x.TestTypeKey, O.eTestType), TestTypeName = x.TestType
		}));
	return result;
});

Post<GetPersonPhoto>("GetPersonPhoto", r => PersonOf(r.PersonKey) is not Person p ? null : new GetPersonPhotoResult(K(p.Key, O.ePerson))
{
	PhotoKey = p.Photo == null ? null : K(p.Key, O.ePhoto), PhotoDate = p.PhotoDate ?? DateTime.Today, PhotoType = p.PhotoType ?? ".png", Photo = p.Photo
});

Post<PersonDetail>("PersonDetail", r => PersonOf(r.Key) is not Person p ? null : new PersonDetailResult(K(p.Key, O.ePerson))
{
	FirstName = p.First, MiddleName = p.Middle, LastName = p.Last,
	PhoneNums = p.Phones.Select(n => new PersonDetailResult.PhoneNum { Descr = "Phone", PhoneNumber = n }).ToList(),
	EmailAddrs = p.Emails.Select(e => new PersonDetailResult.EmailAddr { Descr = "Email", Address = e }).ToList()
});

Post<GetPaymentInfo>("GetPaymentInfo", r =>
{
	Exam x = ExamOf(r.PaymentFor) ?? db.Exams.FirstOrDefault(e => e.PaymentKey != 0 && e.PaymentKey == r.PaymentKey?.Index);
	if (x == null)
		return null;
	var payments = x.Payments.Select(p => new PaymentInfo(K(x.Person, O.ePerson), $"Exam {x.Key}", (PaymentInfo.EPaymentType)p.Type, p.Amount, p.CheckNo, "", p.Paid, p.Copay)
		{ PaymentKey = K(p.Key, O.ePayment), ChargeKey = K(x.Key, O.eTestSeries), Fee = p.Fee }).ToList();
	return new GetPaymentInfoResult
	{
		ExamineePay = x.Fee, IsCopay = x.Payments.Any(p => p.Copay), CreditCardFeeRate = db.CreditCardFeeRate,
		MainPayment = new PaymentInfo(K(x.Person, O.ePerson), $"Exam {x.Key}", false) { Type = PaymentInfo.EPaymentType.eSplit, PaymentKey = K(x.PaymentKey, O.ePayment), ChargeKey = K(x.Key, O.eTestSeries) },
		Payments = payments.Where(p => p.DatePaid >= x.When.Date).ToList(),
		PrePayments = payments.Where(p => p.DatePaid < x.When.Date).ToList()
	};
});

Post<SetPaymentInfo>("SetPaymentInfo", r =>
{
	var all = (r.Payments ?? new()).Concat(r.PrePayments ?? new()).ToList();
	Exam x = new[] { r.MainPayment }.Concat(all).Where(p => p != null)
		.Select(p => ExamOf(p.ChargeKey) ?? db.Exams.FirstOrDefault(e => e.PaymentKey != 0 && e.PaymentKey == p.PaymentKey?.Index)).FirstOrDefault(e => e != null);
	if (x == null)
		return null;
	if (x.PaymentKey == 0)
		x.PaymentKey = ++nextKey;
	x.Payments = all.Where(p => p.Amount != 0 && p.PaymentKey?.Index != x.PaymentKey)
		.Select(p => new Payment { Key = p.PaymentKey?.Index ?? ++nextKey, Type = (int)p.Type, Amount = p.Amount, Fee = p.Fee, Copay = p.IsCopay, Paid = p.DatePaid, CheckNo = p.CheckNo })
		.ToList();
	return new SetPaymentInfoResult(K(x.PaymentKey, O.ePayment));
});

Post<GetCheckInReqs>("GetCheckInReqs", r =>
{
	if (ExamOf(r.TestSeriesKey) is not Exam x)
		return null;
	Person p = PersonOf(K(x.Person, O.ePerson));
	bool signed = documents.Values.Any(d => d.Owner2?.Index == x.Key);
	return new GetCheckInReqsResult(K(x.Key, O.eTestSeries))
	{
		Fee = x.Fee, LicenseTypeKey = K(x.LicenseType, O.eLicenseType), LicenseName = x.License,
		ReleaseFormKey = x.ReleaseForm && !signed ? K(800, O.eDocument) : null,
		ReleaseForm = x.ReleaseForm && !signed
			? new DocumentDef { DocKey = K(800, O.eDocument), Descr = "Release form", FileName = "ReleaseForm.txt", Owner = K(p.Key, O.ePerson), OwnerName = p.Name,
			                    DocData = Encoding.UTF8.GetBytes($"Release form for {p.Name}, exam {x.Key} on {x.When:d}.\n") }
			: null
	};
});

Post<ExaminerListForCheckin>("ExaminerListForCheckin", r =>
{
	Location l = LocationOf(r.LocationKey?.Index ?? ExamOf(r.TestSeriesKey)?.Location ?? 0);
	return l == null ? null : new ExaminerListForCheckinResult(r.TestSeriesKey)
	{
		Examiners = l.Examiners.Select(UserOf).Select(u => new ExaminerListForCheckinResult.Examiner { Name = u.Name, Key = K(u.Key, O.eUser) }).ToList()
	};
});

Post<CheckIn>("CheckIn", r =>
{
	if (ExamOf(r.TestSeriesKey) is not Exam x)
		return null;
	x.Locked |= (int)ELockStatus.eCheckedIn;
	x.CheckedIn = DateTime.Now;
	if (r.ExaminerKey != null)
		x.Examiner = r.ExaminerKey.Index;
	if (r.Photo != null && PersonOf(K(x.Person, O.ePerson)) is Person p)
		(p.Photo, p.PhotoType, p.PhotoDate) = (r.Photo, r.PhotoType, r.PhotoDate);
	x.IdScan = r.ID ?? x.IdScan;
	return new CheckInResult(K(x.Key, O.eTestSeries)) { Locked = (ELockStatus)x.Locked };
});

IEnumerable<(Exam x, string stage)> Day(DateTime date) => db.Exams.Where(x => x.When.Date == date.Date && Live(x))
	.Select(x => (x, Has(x, ELockStatus.eComplete) ? "done" : Has(x, ELockStatus.eInProgress) ? "running" : Has(x, ELockStatus.eCheckedIn) ? "ready" : "waiting"));

Post<ExaminerStats>("ExaminerStats", r => new ExaminerStatsResult
{
	Stats = Day(r.ExamDate).GroupBy(e => e.x.Examiner).OrderBy(g => g.Key).Select(g => new ExaminerStatsResult.ExaminerStatEntry
	{
		ExaminerKey = K(g.Key, O.eUser), ExaminerName = UserOf(g.Key)?.Name,
		Ready = g.Count(e => e.stage == "ready"), InProgress = g.Count(e => e.stage == "running"), Completed = g.Count(e => e.stage == "done"),
		Status = g.Any(e => e.stage == "running") ? "Testing" : g.Any(e => e.stage == "ready") ? "Examinee waiting" : "Available"
	}).ToList()
});

Post<LocationStats>("LocationStats", r => new LocationStatsResult
{
	Stats = Day(r.ExamDate).GroupBy(e => e.x.Location).OrderBy(g => g.Key).Select(g => new LocationStatsResult.LocationStatEntry
	{
		LocationKey = K(g.Key, O.eLocationEntry), LocationName = LocationOf(g.Key)?.Name, Scheduled = g.Count(),
		Ready = g.Count(e => e.stage == "ready"), InProgress = g.Count(e => e.stage == "running"), Completed = g.Count(e => e.stage == "done")
	}).ToList()
});

Post<PolyDetailReport>("PolyDetailReport", r =>
{
	if (ExamOf(r.TestSeriesKey) is not Exam x)
		return null;
	var zip = new MemoryStream();
	using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
	using (var writer = new StreamWriter(archive.CreateEntry($"DetailReport_{x.Key}.txt").Open()))
		writer.Write($"Exam {x.Key}: {x.TestType} for {x.Client}\nExaminee: {PersonOf(K(x.Person, O.ePerson))?.Name}\nExaminer: {UserOf(x.Examiner)?.Name}\n"
		             + $"Scheduled: {x.When:g} at {LocationOf(x.Location)?.Name}\nStatus: {(ELockStatus)x.Locked}\nNotes: {x.Notes}\n");
	return new PolyDetailReportResult { TestSeriesKey = K(x.Key, O.eTestSeries), FileData = zip.ToArray() };
});

Post<SaveDocument>("SaveDocument", r =>
{
	if (r.DocumentDef == null)
		return null;
	r.DocumentDef.DocKey ??= K(++nextKey, O.eDocument);
	documents[r.DocumentDef.DocKey.Index] = r.DocumentDef;
	return new SaveDocumentResult(r.DocumentDef.DocKey);
});

// ---- the support station
Post<GetScan>("GetScan", r =>
{
	string scanRef = $"SCAN{++nextKey}";
	scans[scanRef] = new Scan();
	return new GetScanResult(scanRef);
}, false);

Post<CheckScan>("CheckScan", r =>
{
	if (r.ScanRef == null || !scans.TryGetValue(r.ScanRef, out Scan scan))
		return null;
	if (scan.Cancelled || scan.File != null)
		return new GetScanResult(r.ScanRef) { Cancelled = scan.Cancelled, FileName = scan.File, FileData = scan.Data };
	string file = Directory.GetFiles(scanDir).Order(StringComparer.Ordinal).FirstOrDefault(f => !taken.Contains(f));
	if (file == null)
		return new GetScanResult(r.ScanRef);
	taken.Add(file);
	(scan.File, scan.Data) = (Path.GetFileName(file), File.ReadAllBytes(file));
	return new GetScanResult(r.ScanRef) { FileName = scan.File, FileData = scan.Data };
}, false);

Post<CancelScan>("CancelScan", r =>
{
	if (r.ScanRef == null || !scans.TryGetValue(r.ScanRef, out Scan scan))
		return null;
	scan.Cancelled = scan.File == null;
	return new GetScanResult(r.ScanRef) { Cancelled = true };
}, false);

Post<EditDocument>("EditDocument", r =>
{
	if (r.DocumentDef == null)
		return null;
	string refCode = $"SIGN{++nextKey}";
	r.DocumentDef.DocKey ??= K(++nextKey, O.eDocument);
	edits[refCode] = new Edit { Doc = r.DocumentDef };
	return new EditDocumentStarted(r.DocumentDef.DocKey, refCode);
}, false);

Post<EditDocumentCheck>("EditDocumentCheck", r =>
{
	if (r.RefCode == null || !edits.TryGetValue(r.RefCode, out Edit edit))
		return null;
	if (edit.Cancelled || edit.Checks++ == 0)
		return new EditDocumentResult { Cancelled = edit.Cancelled, NotReady = !edit.Cancelled };
	if (edit.Doc.FileDate == null)
	{
		edit.Doc.FileDate = DateTime.Now;
		edit.Doc.Acceptable = true;
		edit.Doc.DocData = (edit.Doc.DocData ?? []).Concat(Encoding.UTF8.GetBytes($"Signed: {edit.Doc.OwnerName} {edit.Doc.FileDate:u}\n")).ToArray();
	}
	return new EditDocumentResult(edit.Doc);
}, false);

Post<EditDocumentCancel>("EditDocumentCancel", r =>
{
	if (r.RefCode == null || !edits.TryGetValue(r.RefCode, out Edit edit))
		return null;
	edit.Cancelled = true;
	return new EditDocumentResult { Cancelled = true };
}, false);

Post<SaveFile>("SaveFile", r =>
{
	string name = Path.GetFileName(r.FileName ?? "") is { Length: > 0 } given ? given : $"File{++nextKey}";
	string path = Path.Combine(outDir, name);
	File.WriteAllBytes(path, r.FileData ?? []);
	File.SetLastWriteTime(path, r.ModDate ?? DateTime.Now);
	return new SaveFileResult(name);
}, false);

app.Run();

string Names(Exam x) => $"{PersonOf(K(x.Person, O.ePerson))?.Name} {UserOf(x.Examiner)?.Name} {x.Client}";

ExamDataResult.ExamEntry Entry(Exam x)
{
	Person p = PersonOf(K(x.Person, O.ePerson));
	return new ExamDataResult.ExamEntry
	{
		TestSeriesKey = K(x.Key, O.eTestSeries), TestType = ETestTypes.ePolygraphQs, ExamDate = x.When, CheckInTime = x.CheckedIn, ServerTime = DateTime.Now,
		ScheduleKey = K(x.ScheduleKey, O.eSchPolygraph), ScheduleDateTime = x.When,
		EmployeeKey = K(x.Person, O.ePerson), EmployeeFName = p?.First, EmployeeLName = p?.Last, ClientKey = K(x.ClientKey, O.eClient), ClientName = x.Client,
		TestTypeKey = K(x.TestTypeKey, O.eTestType), TestTypeName = x.TestType, ExaminerKey = K(x.Examiner, O.eUser), ExaminerName = UserOf(x.Examiner)?.Name,
		LocationKey = K(x.Location, O.eLocationEntry), LocationName = LocationOf(x.Location)?.Name, Language = x.Language,
		Locked = (ELockStatus)x.Locked, SchStatus = Live(x) ? ESchPolyStatus.eOpen : ESchPolyStatus.eCancelled, OfficeNotes = x.Notes,
		PaymentKey = K(x.PaymentKey, O.ePayment), Flags = x.Flags.Select(f => new ExamDataResult.ExamFlag { Name = f }).ToList(), Thumbnail = p?.Photo
	};
}

// ---- hqdata.json
class Db
{
	public string Version { get; set; }
	public decimal CreditCardFeeRate { get; set; }
	public List<User> Users { get; set; }
	public List<Person> People { get; set; }
	public List<Location> Locations { get; set; }
	public List<Exam> Exams { get; set; }
}

class User
{
	public string Agency { get; set; }
	public string Login { get; set; }
	public string Password { get; set; }
	public long Key { get; set; }
	public string First { get; set; }
	public string Last { get; set; }
	public List<string> Perms { get; set; } = new();
	public string Name => $"{First} {Last}";
}

class Person
{
	public long Key { get; set; }
	public string First { get; set; }
	public string Middle { get; set; }
	public string Last { get; set; }
	public List<string> Phones { get; set; } = new();
	public List<string> Emails { get; set; } = new();
	public byte[] Photo { get; set; }
	public string PhotoType { get; set; }
	public DateTime? PhotoDate { get; set; }
	public string Name => $"{First} {Last}";
}

class Location
{
	public long Key { get; set; }
	public string Name { get; set; }
	public List<long> Examiners { get; set; } = new();
}

class Exam
{
	public long Key { get; set; }
	public long ScheduleKey { get; set; }
	public DateTime When { get; set; }
	public long Person { get; set; }
	public long Examiner { get; set; }
	public long ClientKey { get; set; }
	public string Client { get; set; }
	public long TestTypeKey { get; set; }
	public string TestType { get; set; }
	public long Location { get; set; }
	public string Language { get; set; }
	public int Locked { get; set; }
	public string Notes { get; set; }
	public List<string> Flags { get; set; } = new();
	public decimal Fee { get; set; }
	public List<Payment> Payments { get; set; } = new();
	public long PaymentKey { get; set; }
	public bool ReleaseForm { get; set; }
	public long LicenseType { get; set; }
	public string License { get; set; }
	public DateTime? CheckedIn { get; set; }
	public byte[] IdScan { get; set; }
}

class Payment
{
	public long Key { get; set; }
	public int Type { get; set; }
	public decimal Amount { get; set; }
	public decimal? Fee { get; set; }
	public bool Copay { get; set; }
	public DateTime Paid { get; set; }
	public string CheckNo { get; set; }
}

class Scan
{
	public bool Cancelled;
	public string File;
	public byte[] Data;
}

class Edit
{
	public DocumentDef Doc;
	public int Checks;
	public bool Cancelled;
}
