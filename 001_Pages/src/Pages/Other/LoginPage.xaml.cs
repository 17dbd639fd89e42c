namespace HQ;

#if ANDROID
using Microsoft.Maui.Handlers;
#endif

public partial class LoginPage : ContentPage
{
	public LoginPage()
	{
		InitializeComponent();
	}

#if ANDROID
	private void AddHints()
	{
		if (EntryHandler.Mapper.GetProperty("LoginFields") == null)
		{
			EntryHandler.Mapper.AppendToMapping("LoginFields", (IEntryHandler handler, IEntry view) => { AddHints(handler, view); });
		}
		else
		{
			EntryHandler.Mapper.ModifyMapping("LoginFields", (IEntryHandler handler, IEntry view, Action<IElementHandler, IElement>? action) => { AddHints(handler, view); });
		}
	}

	private void AddHints(IEntryHandler handler, IEntry view)
	{
		if (!OperatingSystem.IsAndroidVersionAtLeast(26))
			return;

		if (view.Placeholder == "Password")
			handler.PlatformView.SetAutofillHints(global::Android.Views.View.AutofillHintPassword);
		else if (view.Placeholder == "Login Name")
			handler.PlatformView.SetAutofillHints(global::Android.Views.View.AutofillHintUsername);
	}

	private void RemoveHints()
	{
		EntryHandler.Mapper.ModifyMapping("LoginFields", (IEntryHandler handler, IEntry view, Action<IElementHandler, IElement> action) => { });
	}
#endif

	protected override async void OnAppearing()
	{
#if ANDROID
		AddHints();
#endif

		await Setup();
		base.OnAppearing();
	}

	protected override void OnDisappearing()
	{
#if ANDROID
		RemoveHints();
#endif
		base.OnDisappearing();
	}

	public async Task Setup()
	{
		try
		{
			string? agency = await SecureStorage.Default.GetAsync("Login_Agency");
			string? name = await SecureStorage.Default.GetAsync("Login_Name");

			AgencyCode.Text = agency ?? "";
			LoginName.Text = name ?? "";

			LoginBtn.Focus();
		}
		catch
		{
		}
	}

	private void LoginIndicator(bool inLoggingIn)
	{
		loggingIn.IsVisible = inLoggingIn;
		loggingIn.IsRunning = inLoggingIn;
		AgencyCode.IsEnabled = !inLoggingIn;
		LoginName.IsEnabled = !inLoggingIn;
		Password.IsEnabled = !inLoggingIn;
		LoginBtn.IsEnabled = !inLoggingIn;
		ServersBtn.IsEnabled = !inLoggingIn;
	}

	private void DoLogin(object? sender, EventArgs e)
	{
		LoginIndicator(true);

		TORSARIA.Login login = new TORSARIA.Login(AgencyCode.Text, LoginName.Text, Password.Text);
		HQApp.Requester.StartRequest(login, Complete, Error);
	}

	private async void EditServers(object? sender, EventArgs e)
	{
		await Navigation.PushModalAsync(new NetworkingPage("Login"));
	}

	private void Complete(TORSARIA.Login inRequest)
	{
		LoginIndicator(false);

		if (inRequest.Result?.LoginResultCode == System.Net.HttpStatusCode.OK)
		{
			HQApp.HQUser user = new HQApp.HQUser(inRequest.Result.Key!, inRequest.Result.FirstName!, inRequest.Result.LastName!, true);
			user.Perms = inRequest.Result.Perms;
			_ = SecureStorage.Default.SetAsync("Login_Agency", AgencyCode.Text);
			_ = SecureStorage.Default.SetAsync("Login_Name", LoginName.Text);
			Application.Current!.Windows[0].Page = new AppShell();
		}
		else
		{
			this.DisplayAlert("Login Failed", $"{inRequest.Result?.LoginResultCode}: {inRequest.Result?.FirstName} {inRequest.Result?.LastName}", "Failed");
		}
	}

	private void Error(TORSARIA.Login inRequest)
	{
		LoginIndicator(false);

		if (inRequest.Result != null)
			this.DisplayAlert("Login Error", $"{inRequest.Result.StatusCode}/{inRequest.Result.LoginResultCode}: {inRequest.Result.FirstName} {inRequest.Result.LastName}", "Error");
		else
			this.DisplayAlert("Login Error", "No data available", "Error");
	}
}
