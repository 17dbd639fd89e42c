/*
 * This Windows application object builds its MAUI app by calling MauiProgram.CreateMauiApp.
 */
namespace HQ.WinUI;

public partial class App : MauiWinUIApplication
{
	public App()
	{
		this.InitializeComponent();
	}

	protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
