namespace HQ;

public partial class PolygraphPage : ContentPage, IQueryAttributable
{
    private sealed partial class DashboardInfo
    {
        public DashboardInfo()
        {
        }
    }
}
