/*
 * This page only loads its XAML layout and has no other logic.
 */
namespace HQ
{
	public partial class EmployeePage : ContentPage
	{
		public EmployeePage()
		{
			InitializeComponent();
		}
	}
}
