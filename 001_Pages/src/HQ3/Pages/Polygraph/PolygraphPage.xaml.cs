using Android.Views;
using CommunityToolkit.Maui.Core.Primitives;
using HQ.Controls;
using HQ.Controls.Common;
using HQ.Controls.Library;
using HQ.Helper;
using HQ.Services;
using HQ.Services.Admin;
using HQ.ViewModels;
using HQApp.Controls;
using HQApp.Controls.Admin;
using HQApp.Controls.Library;
using TORSARIA.DTO.Admin;
using TORSARIA.DTO.Polygraph;
using HQApp.Services.Admin;
using HQApp.Services.Polygraph;
using HQApp.ViewModels;
using TORSARIA.Services;
using HQApp;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Compatibility;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using static HQApp.Util;
using HQApp.Resources;

namespace HQ;

public partial class PolygraphPage : ContentPage, IQueryAttributable
{
    private PolygraphsViewModel _model;

    public string Id { private get; set; }



    public PolygraphPage()
    {
        InitializeComponent();

    }

    public async void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        var query_string = string.Empty;

        if (!string.IsNullOrEmpty(Id))
        {
            query_string = string.Format("?" + nameof(Id) + "={0}", Id);
        }

        await _model.ShowToast(query_string);
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
    }
}
