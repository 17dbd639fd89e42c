namespace HQ;

public partial class PolygraphPage : ContentPage, IQueryAttributable
{
    public PolygraphPage()
    {
        InitializeComponent();
        _ = RefreshChatIfNeeded(true);
    }
}
