/*
 * Tests the process-wide Primary and Support server groups and the APIServerClone editor. Each
 * test rebuilds both groups through CreateGroups and then checks how the current server is chosen,
 * updated and looked up. It also checks how a clone writes its edits back to its group and which
 * status image it shows. The groups and the global logger are static, so each test starts from
 * freshly created groups rather than from the previous test's edits.
 */
using Microsoft.Maui.Controls;
using TORSARIA.App;
using Xunit;

namespace TORSARIA.LibraryTests;

/// <summary>
/// Sharing the "Requester" collection makes xUnit run these tests one after another with the other
/// tests that swap Logger.gLogger or use the static groups.
/// </summary>
[Collection("Requester")]
public class ServerGroupTests {
	/// <summary>
	/// Routes logging into a fresh ListLogger only while the default groups are built, and returns
	/// it so a test can count what creation logged; inOnNewGroup is passed through and may be null.
	/// </summary>
	static async Task<ListLogger> CreateGroups(Func<APIServerGroup, Task> inOnNewGroup = null) {
		var saved = Logger.gLogger;
		var log = new ListLogger();
		Logger.gLogger = log;
		try {
			await APIServerGroup.CreateDefaultGroups("/api/Users", inOnNewGroup);
		} finally {
			// Restoring in finally means a throwing creation still leaves later tests logging to
			// the previous logger.
			Logger.gLogger = saved;
		}
		return log;
	}

	[Fact]
	public async Task DefaultGroupsHoldTheBuiltInServersAndLoadServersSurvivesMissingStorage() {
		// LoadServers runs once per group, and with no SecureStorage in the test host each call
		// logs one error, which gives the count of two checked below.
		var log = await CreateGroups(APIServerGroup.LoadServers);

		Assert.Equal("/api/Users", APIServerGroup.BaseURL);
		Assert.Equal("Primary", APIServerGroup.Primary.Name);
		Assert.Equal(new[] { "HQServer", "Azure" }, APIServerGroup.Primary.Select(s => s.Name));
		Assert.All(APIServerGroup.Primary, s => Assert.True(s.BuiltIn && s.ReqLogin && s.Active));
		// With no choice made during creation, the first server of a non-empty group becomes
		// Current.
		Assert.Same(APIServerGroup.Primary[0], APIServerGroup.Primary.Current);
		Assert.Equal("Support", APIServerGroup.Support.Name);
		Assert.Empty(APIServerGroup.Support);
		Assert.Null(APIServerGroup.Support.Current);

		Assert.Equal(2, log.Lines.Count(l => l.Level == Logger.ELogLevel.eError && l.Message.StartsWith("SecureStorage is not available\r\n")));
	}

	[Fact]
	public async Task OnNewGroupMayAddServersAndChooseTheCurrentOne() {
		var local = new APIServer("Station", "http://127.0.0.1:5201", false);
		var seen = new List<string>();
		// The callback sees Primary, then Support; a Current chosen there or a server added there
		// is still in place after creation.
		await CreateGroups(g => {
			seen.Add(g.Name);
			if (g.Name == "Primary")
				g.Current = g[1];
			else
				g.Add(local);
			return Task.CompletedTask;
		});
		Assert.Equal(new[] { "Primary", "Support" }, seen);
		Assert.Equal("Azure", APIServerGroup.Primary.Current.Name);
		// Adding the only server to the empty Support group makes it current without an explicit
		// assignment.
		Assert.Same(local, APIServerGroup.Support.Current);
	}

	[Fact]
	public async Task GetCurrentServerAsksTheDelegatesAndFallsBackOnFailure() {
		await CreateGroups();
		var group = APIServerGroup.Primary;
		APIServer other = group[1];
		// With no delegates set, the lookup returns Current, which is group[0] here.
		Assert.Same(group[0], group.GetCurrentServer());

		group.OnCurrentServer = () => other;
		Assert.Same(other, group.GetCurrentServer());
		// With only the synchronous delegate set, the async lookup also returns its result.
		Assert.Same(other, await group.GetCurrentServerAsync());

		group.OnCurrentServerAsync = () => Task.FromResult<APIServer>(null);
		// A null result from the async delegate is returned as is, not replaced by Current.
		Assert.Null(await group.GetCurrentServerAsync());

		group.OnCurrentServer = () => throw new InvalidOperationException();
		group.OnCurrentServerAsync = () => throw new InvalidOperationException();
		// Throwing delegates fall back to Current instead of letting the exception through.
		Assert.Same(group[0], group.GetCurrentServer());
		Assert.Same(group[0], await group.GetCurrentServerAsync());
	}

	[Fact]
	public async Task UpdateCurrentServerKeepsAnActiveCurrentOrMovesToTheFirstActive() {
		await CreateGroups();
		var group = APIServerGroup.Primary;
		var third = new APIServer("Third", "http://127.0.0.1:5202", true);
		group.Add(third);

		group.Current = third;
		group.UpdateCurrentServer();
		Assert.Same(third, group.Current);

		third.Active = false;
		group[0].Active = false;
		group.UpdateCurrentServer();
		// HQServer and Third are inactive, so the first active server in list order (Azure)
		// becomes Current.
		Assert.Same(group[1], group.Current);

		group[1].Active = false;
		group.UpdateCurrentServer();
		// With no server active, Current is left unchanged rather than cleared.
		Assert.Same(group[1], group.Current);

		group.Current = null;
		third.Active = true;
		// A null Current is replaced by the only active server, Third.
		group.UpdateCurrentServer();
		Assert.Same(third, group.Current);
	}

	[Fact]
	public async Task SelectServerNeedsAPageAndChoosesAlone() {
		await CreateGroups();
		var page = new Page();
		// An empty Support group yields null even when a page is given.
		Assert.Null(await APIServer.SelectSupportServer(page));

		var local = new APIServer("Station", "http://127.0.0.1:5201", false);
		APIServerGroup.Support.Add(local);
		// A single server is returned straight away, with no prompt on the page.
		Assert.Same(local, await APIServer.SelectSupportServer(page));

		var saved = Shell.Current;
		try {
			Shell.Current = new Shell();
			// Without an argument the page comes from Shell.Current.CurrentPage, and while that is
			// null the result is null.
			Assert.Null(await APIServer.SelectSupportServer());
			Shell.Current.CurrentPage = page;
			Assert.Same(local, await APIServer.SelectSupportServer());
		} finally {
			// Shell.Current is process-wide, so it is put back even if an assertion fails.
			Shell.Current = saved;
		}
	}

	[Fact]
	public async Task CloneActivateAddsNewServersAndWritesBackChanges() {
		await CreateGroups();
		var primary = APIServerGroup.Primary;
		var added = new APIServerClone("Office", "http://127.0.0.1:5203", primary);
		// Activating a new clone with true appends a plain APIServer copy, not the clone, and
		// makes it current.
		added.Activate(true);
		Assert.Equal(3, primary.Count);
		Assert.IsNotType<APIServerClone>(primary[2]);
		Assert.Equal(("Office", "http://127.0.0.1:5203"), (primary[2].Name, primary[2].Address));
		Assert.Same(primary[2], primary.Current);

		var edited = new APIServerClone(primary[2]);
		Assert.Same(primary, edited.ServerGroup);
		edited.Name = "Office 2";
		edited.Address = "http://127.0.0.1:5204";
		primary.Current = primary[0];
		// Activate() without true writes name and address back but leaves Current where it was.
		edited.Activate();
		Assert.Equal(("Office 2", "http://127.0.0.1:5204"), (primary[2].Name, primary[2].Address));
		Assert.Same(primary[0], primary.Current);
		edited.Activate(true);
		Assert.Same(primary[2], primary.Current);

		var builtIn = new APIServerClone(primary[0]) { Name = "Renamed" };
		// The rename of a built-in server is not written back, and a new clone marked WillDelete
		// adds nothing.
		builtIn.Activate(true);
		var deleted = new APIServerClone("Gone", "http://127.0.0.1:5205", primary) { WillDelete = true };
		deleted.Activate(true);
		Assert.Equal("HQServer", primary[0].Name);
		Assert.Equal(3, primary.Count);
		Assert.Same(primary[2], primary.Current);

		var local = new APIServer("Station", "http://127.0.0.1:5201", false);
		APIServerGroup.Support.Add(local);
		// A clone made from a server finds its group by membership, here Support.
		Assert.Same(APIServerGroup.Support, new APIServerClone(local).ServerGroup);
	}

	[Fact]
	public async Task CloneStatusImageShowsDeleteNewInactiveCurrentAndBuiltIn() {
		await CreateGroups();
		var primary = APIServerGroup.Primary;
		var user = new APIServer("Office", "http://127.0.0.1:5203", true);
		primary.Add(user);
		// Reads the file name behind the FileImageSource.
		string Image(APIServerClone inClone) => ((FileImageSource)inClone.StatusImage).File;

		var fresh = new APIServerClone("New", "http://127.0.0.1:5206", primary);
		// An inactive new clone shows alert.png; once active it shows add.png, and WillDelete
		// overrides both.
		Assert.Equal("alert.png", Image(fresh));
		fresh.Active = true;
		Assert.Equal("add.png", Image(fresh));
		fresh.WillDelete = true;
		Assert.Equal("delete.png", Image(fresh));

		// For existing servers, current shows star.png, then built-in shows seal.png, then active
		// shows arrow.png, and inactive shows alert.png.
		Assert.Equal("star.png", Image(new APIServerClone(primary[0])));
		Assert.Equal("seal.png", Image(new APIServerClone(primary[1])));
		Assert.Equal("arrow.png", Image(new APIServerClone(user)));
		user.Active = false;
		Assert.Equal("alert.png", Image(new APIServerClone(user)));
	}
}
