/*
 * Starts the app on LoginPage after hooking server selection into APIServer and instantiating
 * Requester. Logout sends a Logout request, and its completion callback marks the user logged out
 * and puts LoginPage back in the first window.
 */
using HQ.Pages.Other;
using TORSARIA;
using HQApp;
namespace HQ;

public partial class App : Application
{
	public App()
	{
		InitializeComponent();
		APIServer.ShowServerSelectionPage = SelectServerPage.ShowSelectionPage;
	}

	protected override Window CreateWindow(IActivationState? activationState)
	{
		return new Window(new LoginPage());
	}

	protected override async void OnStart()
	{
		await Requester.Instantiate(Requester.EUserType.eUser, true);
		base.OnStart();
	}

	public void Logout()
	{
		// No request is sent when no user is set or logged in.
		if (HQUser.CurrentUser == null || !HQUser.CurrentUser.LoggedIn)
			return;

		Logout request = new(HQUser.CurrentUser.Key);
		Requester.StartRequest(request, LogoutComplete);
	}

	private void LogoutComplete(Logout request)
	{
		HQUser.CurrentUser.LoggedIn = false;
		Requester.LoggedOut();

		if (Windows.Count > 0)
			Windows[0].Page = new LoginPage();
	}
}
