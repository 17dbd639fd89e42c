using HQ.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace HQ;

public partial class PolyStatsPage
{
    /// <summary>
    /// Row of the per-location statistics list.
    /// </summary>
    private DataTemplate CreateLocationStatsTemplate()
    {
        return new DataTemplate(() =>
        {
            var grid = new Grid
            {
                Padding = new Thickness(2, 5),
                ColumnSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition(new GridLength(24))
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(100)),
                    new ColumnDefinition(new GridLength(70)),
                    new ColumnDefinition(new GridLength(50)),
                    new ColumnDefinition(new GridLength(60)),
                    new ColumnDefinition(new GridLength(70))
                }
            };

            AddStatsLabel(grid, nameof(LocationStatsModel.LocationName), "statusCell1", 0);
            AddStatsLabel(grid, nameof(LocationStatsModel.Scheduled), "statsCell", 1);
            AddStatsLabel(grid, nameof(LocationStatsModel.Ready), "statsCell", 2);
            AddStatsLabel(grid, nameof(LocationStatsModel.InProgress), "statsCell", 3);
            AddStatsLabel(grid, nameof(LocationStatsModel.Completed), "statsCell", 4);

            return new ViewCell { View = grid };
        });
    }

    private void AddStatsLabel(Grid grid, string path, string styleKey, int column)
    {
        var label = new Label();
        label.SetBinding(Label.TextProperty, path);
        label.Style = FindCellStyle(styleKey);
        grid.Add(label, column, 0);
    }

    private Style? FindCellStyle(string key)
    {
        if (Resources.TryGetValue(key, out var value) ||
            Application.Current?.Resources.TryGetValue(key, out value) == true)
            return value as Style;

        return null;
    }
}
