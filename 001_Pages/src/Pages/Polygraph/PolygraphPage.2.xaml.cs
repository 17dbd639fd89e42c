#nullable disable
using Microsoft.Maui.Controls;
using HQApp.Framework.Data.Misc;

namespace VELRINIX;

public partial class PolygraphPage : ContentPage, IQueryAttributable {
}
