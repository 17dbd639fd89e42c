/*
 * Serves as the main menu, enabling each navigation button only when the current user holds the
 * matching permission. Each button's click handler sends the Shell to an absolute route.
 */
using System.Text.Json;

using Microsoft.Maui.Controls.Xaml;

using TORSARIA;
using HQApp;
using Permissions = TORSARIA.Permissions;

namespace HQ
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        //----------------------------------------
        // MainPage Constructor
        //----------------------------------------
        public MainPage()
        {
            // Initialization
            InitializeComponent();

            // Permissions are read once, during construction, from the shared current user. That
            // user must be set before the page is created, and later permission changes won't
            // refresh these buttons.
            this.polygraphsBtn.IsEnabled = HQUser.CurrentUser.Perms.Contains(Permissions.kPolygraphs);
            // The badging button is gated by the background-checks permission.
            this.badgingBtn.IsEnabled = HQUser.CurrentUser.Perms.Contains(Permissions.kBackgroundChecks);
            this.clientsBtn.IsEnabled = HQUser.CurrentUser.Perms.Contains(Permissions.kClient_View);
            this.peopleBtn.IsEnabled = HQUser.CurrentUser.Perms.Contains(Permissions.kEmployee_View);
        }

        //----------------------------------------
        // 'Polygraph' Button: Clicked Event Handler
        //----------------------------------------
        private void polygraphsBtn_Clicked(
            object sender, 
            EventArgs e)
        {
            // The leading "//" makes this an absolute Shell route, so it replaces the navigation
            // stack instead of pushing a page onto it.
            Shell.Current.GoToAsync("//Polygraphs");
        }

        //----------------------------------------
        // Background Checks Button: Clicked Event Handler
        //----------------------------------------
        private void badgingBtn_Clicked(
            object sender, 
            EventArgs e)
        {
            // The Badging route matches the background-checks button.
            Shell.Current.GoToAsync("//Badging");
        }

        //----------------------------------------
        // 'Clients' Button: Clicked Event Handler
        //----------------------------------------
        private void clientsBtn_Clicked(
            object sender, 
            EventArgs e)
        {
            // This route requires only client view permission.
            Shell.Current.GoToAsync("//Clients");
        }

        //----------------------------------------
        // 'People' Button: Clicked Event Handler
        //----------------------------------------
        private void peopleBtn_Clicked(
            object sender, 
            EventArgs e)
        {
            // This route requires only employee view permission.
            Shell.Current.GoToAsync("//People");
        }
    }
}
