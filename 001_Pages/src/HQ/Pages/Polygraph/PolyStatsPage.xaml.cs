using CommunityToolkit.Maui;
using HQ.ViewModels;
using Microsoft.Maui.Graphics;

namespace HQ;

public partial class PolyStatsPage : ContentPage, IQueryAttributable
{
	public PolyStatsPage()
	{
		InitializeComponent();
    }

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
					new ColumnDefinition(new GridLength(200)),
					new ColumnDefinition(new GridLength(100)),
					new ColumnDefinition(new GridLength(100)),
					new ColumnDefinition(new GridLength(125)),
					new ColumnDefinition(new GridLength(100))
				}
			};

			grid.Add(CreateStatsLabel(nameof(LocationStatsModel.LocationName), "statusCell1"), 0, 0);
			grid.Add(CreateStatsLabel(nameof(LocationStatsModel.Scheduled), "statsCell"), 1, 0);
			grid.Add(CreateStatsLabel(nameof(LocationStatsModel.Ready), "statsCell"), 2, 0);
			grid.Add(CreateStatsLabel(nameof(LocationStatsModel.InProgress), "statsCell"), 3, 0);
			grid.Add(CreateStatsLabel(nameof(LocationStatsModel.Completed), "statsCell"), 4, 0);

			return new ViewCell { View = grid };
		});
	}

	private Label CreateStatsLabel(string path, string styleKey)
	{
		var label = new Label
		{
			Style = FindStyle(styleKey)
		};
		label.SetBinding(Label.TextProperty, new Binding(path));
		return label;
	}

	private Style FindStyle(string key)
	{
		if (Resources.TryGetValue(key, out var value) || Application.Current?.Resources.TryGetValue(key, out value) == true)
			return value as Style;
		return null;
	}
}
