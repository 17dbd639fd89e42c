/*
 * Shows a popup listing an APIServerGroup's servers with the group's current server preselected,
 * and closes with the chosen item when a list entry is tapped or save is pressed.
 * ShowSelectionPage builds the popup, awaits its result and casts it to APIServer.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Views;
using TORSARIA;

namespace HQ.Pages.Other;

public partial class SelectServerPage : Popup
{
    public ObservableCollection<APIServer> Group { get; private set; }
    /// <summary>
    /// Set while SetSource assigns SelectedItem, so the selection event it raises does not close
    /// the popup at once.
    /// </summary>
    private bool IsLoading = false;

    public SelectServerPage(APIServerGroup inGroup)
    {
        InitializeComponent();
        this.Color = Colors.Black;
        // Any other group value leaves the title text unchanged.
        if (inGroup == APIServerGroup.Support)
        {
            this.Title.Text = "Select Device";
        }
        else if (inGroup == APIServerGroup.Primary)
        {
            this.Title.Text = "Select Server";
        }
        SetSource(inGroup);
    }

    private void SetSource(APIServerGroup inGroup)
    {
        IsLoading = true;
        serverList.ItemsSource = this.Group = new ObservableCollection<APIServer>();
        foreach (APIServer server in inGroup)
        {
            this.Group.Add(server);
        }
        serverList.SelectedItem = inGroup.Current;
        IsLoading = false;
    }

    private void saveBtn_Clicked(object sender, EventArgs e)
    {
        Close(serverList.SelectedItem);
    }

    private void serverList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        if (IsLoading) return;
        Close(serverList.SelectedItem);
    }

    public static async Task<APIServer?> ShowSelectionPage(APIServerGroup inGroup, Page inPage)
    {
        SelectServerPage popup = new SelectServerPage(inGroup);
        object result = await inPage.ShowPopupAsync(popup);
        // Gives null when the popup result is null or not an APIServer.
        return result as APIServer;
    }
}
