/*
 * This page only loads its XAML layout and has no other logic.
 */
namespace HQ;

public partial class PostTestPage : ContentPage
{
	public PostTestPage()
	{
		InitializeComponent();
	}
}
