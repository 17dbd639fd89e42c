/*
 * Offers two settings actions: opening the server list through the Shell route "Networking", and
 * logging out through the running App.
 */
namespace HQ
{
	public partial class SettingsPage : ContentPage
	{
		public SettingsPage()
		{
			InitializeComponent();
		}

		private async void serversBtn_Clicked(object sender, EventArgs e)
		{
			await Shell.Current.GoToAsync("Networking");
		}

		private void logoutBtn_Clicked(object sender, EventArgs e)
		{
			(Application.Current as App)?.Logout();
		}
	}
}
