using Application.Common.Interfaces;
using Application.Common.Interfaces.StartUp;
using CommunityToolkit.Mvvm.Input;
using Domain.Entities;
using Domain.Entities.Stretto;
using HQ.Services.Maui;
using HQ.ViewModels;
using static System.Net.Mime.MediaTypeNames;

namespace HQ;

[global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Pages\\Polygraph\\PolygraphPage.xaml")]
public partial class PolygraphPage : ContentPage, global::Microsoft.Maui.Controls.IQueryAttributable
{
}
