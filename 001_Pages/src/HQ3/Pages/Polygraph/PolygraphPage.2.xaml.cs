using HQ.ViewModels;
using System;
using System.Text.Json;
using Microsoft.Maui.Controls;
using CommunityToolkit.Maui;
using HQApp.Repository;
using TORSARIA.Models;
using HQLibrary.Generated;
using static HQApp.Repository.DataSyncRepository;

namespace HQ
{
    public partial class PolygraphPage : ContentPage, IQueryAttributable
    {
        public event EnvironmentDataChangedHandler EnvironmentDataChanged;
        public delegate void EnvironmentDataChangedHandler(object sender, EventArgs e);

    }
}
