/*
 * Content page that only loads its XAML-defined layout on construction.
 */
namespace HQ
{
	public partial class ClientsPage : ContentPage
	{
		public ClientsPage()
		{
			InitializeComponent();
		}
	}
}
