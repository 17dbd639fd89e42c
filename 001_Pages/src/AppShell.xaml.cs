/*
 * Builds the main shell and keeps it in the static gAppShell. It shows each of four tabs only when
 * the current user's permissions include the matching permission. It registers routes so pages
 * such as Settings can be opened by name through GoToAsync.
 */
namespace HQ;
public partial class AppShell : Shell
{
	public static AppShell gAppShell;

	public AppShell()
	{
		InitializeComponent();
		gAppShell = this;

		// HQUser.CurrentUser is read without a null check, so a user must be set before the shell
		// is built.
		polygraphsTab.IsVisible = HQApp.HQUser.CurrentUser.Perms.Contains(TORSARIA.Permissions.kPolygraphs);
		badgingTab.IsVisible = HQApp.HQUser.CurrentUser.Perms.Contains(TORSARIA.Permissions.kBackgroundChecks);
		clientsTab.IsVisible = HQApp.HQUser.CurrentUser.Perms.Contains(TORSARIA.Permissions.kClient_View);
		peopleTab.IsVisible = HQApp.HQUser.CurrentUser.Perms.Contains(TORSARIA.Permissions.kEmployee_View);

		Routing.RegisterRoute("CheckInPage", typeof(CheckInPage));
		Routing.RegisterRoute("polygraphOptions", typeof(PolygraphOptionsPage));
		Routing.RegisterRoute("polygraphStats", typeof(PolyStatsPage));
		Routing.RegisterRoute("Settings", typeof(SettingsPage));
		Routing.RegisterRoute("Networking", typeof(NetworkingPage));
		Routing.RegisterRoute("Payment", typeof(PaymentPage));
	}

	private async void settingsMI_Clicked(object sender, EventArgs e)
	{
		await GoToAsync("Settings");
	}
}
