/*
 * Edits the primary and support server lists held by a view model. Add and edit open a popup, and
 * any server clone it returns is passed to the view model. Verify and delete act on the clone
 * bound to the tapped row. Save activates the servers and rechecks all server groups before
 * leaving. Leaving pops a modal when the page was opened from "Login", and otherwise goes back
 * through Shell.
 */
using System.ComponentModel;
using CommunityToolkit.Maui.Views;
using TORSARIA;
using HQ.Pages.Other;
using HQ.ViewModels;

namespace HQ
{
	public partial class NetworkingPage : ContentPage
	{
		private NetworkingViewModel mViewModel;
		private string mFrom;

		public NetworkingPage()
			: this("")
		{
		}

		public NetworkingPage(string inFrom)
		{
			InitializeComponent();
			mFrom = inFrom;
			mViewModel = new NetworkingViewModel();
			mViewModel.PropertyChanged += ViewModel_PropertyChanged;
			ShowServers();
		}

		private void ShowServers()
		{
			// Clearing the source first forces a rebuild even when the same collection is set
			// again, so changed rows redraw.
			BindableLayout.SetItemsSource(primaryList, null);
			BindableLayout.SetItemsSource(primaryList, mViewModel.Primary);
			BindableLayout.SetItemsSource(supportList, null);
			BindableLayout.SetItemsSource(supportList, mViewModel.Support);
		}

		private void ViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
		{
			// The view model can raise this from any thread, so the redraw is queued to the UI
			// dispatcher.
			Dispatcher.Dispatch(ShowServers);
		}

		private async void addServerBtn_Clicked(object sender, EventArgs e)
		{
			await AddServer(APIServerGroup.Primary);
		}

		private async void addDeviceBtn_Clicked(object sender, EventArgs e)
		{
			await AddServer(APIServerGroup.Support);
		}

		private async Task AddServer(APIServerGroup inGroup)
		{
			object result = await this.ShowPopupAsync(new ServerPage(inGroup));
			// A dismissed popup or any non-clone result is ignored.
			if (result is APIServerClone server)
				mViewModel.ServerChanged(server);
		}

		private async void editBtn_Clicked(object sender, EventArgs e)
		{
			// Each row's button carries that row's server clone as its binding context.
			if ((sender as Button)?.BindingContext is not APIServerClone server)
				return;

			object result = await this.ShowPopupAsync(new ServerPage(server));
			if (result is APIServerClone changed)
				mViewModel.ServerChanged(changed);
		}

		private void verifyBtn_Clicked(object sender, EventArgs e)
		{
			if ((sender as Button)?.BindingContext is APIServerClone server)
				mViewModel.VerifyServer(server);
		}

		private void deleteBtn_Clicked(object sender, EventArgs e)
		{
			if ((sender as Button)?.BindingContext is APIServerClone server)
			{
				server.WillDelete = true;
				// The mark is set directly on the clone, not through the view model, so the lists
				// are redrawn here.
				ShowServers();
			}
		}

		private async void saveBtn_Clicked(object sender, EventArgs e)
		{
			mViewModel.ActivateServers();
			HQApp.Requester.CheckAllServerGroups();
			await GoBack();
		}

		private async void cancelBtn_Clicked(object sender, EventArgs e)
		{
			await GoBack();
		}

		private async Task GoBack()
		{
			// The parameterless constructor passes "", so only "Login" takes the modal path.
			if (mFrom == "Login")
				await Navigation.PopModalAsync();
			else
				await Shell.Current.GoToAsync("..");
		}
	}
}
