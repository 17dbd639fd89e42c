namespace VELRINIX;

public partial class FinalizePage : ContentPage
{
	public FinalizePage()
	{
		InitializeComponent();
	}
}
