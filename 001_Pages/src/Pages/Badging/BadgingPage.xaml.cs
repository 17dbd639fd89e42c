/*
 * Content page whose constructor only loads its XAML-defined layout.
 */
namespace HQ
{
	public partial class BadgingPage : ContentPage
	{
		public BadgingPage()
		{
			InitializeComponent();
		}
	}
}
