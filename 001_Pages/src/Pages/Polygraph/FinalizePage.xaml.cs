/*
 * Page code-behind that only loads its XAML layout and holds no other logic.
 */
namespace HQ;

public partial class FinalizePage : ContentPage
{
	public FinalizePage()
	{
		InitializeComponent();
	}
}
