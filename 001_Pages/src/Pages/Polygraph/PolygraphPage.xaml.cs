using Microsoft.Maui.Controls;

namespace VELRINIX
{
    public partial class PolygraphPage : ContentPage, IQueryAttributable
    {
        private sealed partial class ct
        {
            public ct()
            {
            }
        }
    }
}
