using CommunityToolkit.Maui;
using Microsoft.Maui.LifecycleEvents;

namespace HQ;
using TORSARIA;
using HQApp;
public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();
		builder
			.UseMauiApp<App>()
			.UseMauiCommunityToolkit()
			.ConfigureFonts(fonts =>
			{
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
				fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
			})
			.ConfigureLifecycleEvents(events =>
			{
#if WINDOWS
				events.AddWindows(windows => windows.OnClosed((window, args) => Logout()));
#endif
			});

		return builder.Build();
	}

	public static void Logout()
	{
		if (HQUser.CurrentUser == null || !HQUser.CurrentUser.LoggedIn)
		{
			Requester.StopService();
			return;
		}

		Logout request = new(HQUser.CurrentUser.Key);
		Requester.StartRequest(request, LogoutComplete, showErrors: false);
	}

	private static void LogoutComplete(Logout request)
	{
		HQUser.CurrentUser.LoggedIn = false;
		Requester.StopService();
	}
}
