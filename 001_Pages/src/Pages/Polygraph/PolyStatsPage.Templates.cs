/*
 * Builds the row templates for the location and examiner statistics lists, each as a ViewCell
 * holding a single-row grid of five fixed-width columns whose labels bind to properties of the
 * row's item. The location rows show a name and four counts, and the examiner rows show a name, a
 * status and three counts. Phone variants use narrower columns, while the wider variants use the
 * same layout with larger widths. Each label's style is looked up by key, first in the page's
 * resources and then in the application's, and is left unset when no Style is found. The nested
 * loader classes hold a page reference and return one freshly built row from the matching
 * template.
 */
using CommunityToolkit.Maui;
using HQ.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace HQ;

public partial class PolyStatsPage
{
    /// <summary>
    /// Row of the per-location statistics list.
    /// </summary>
    private DataTemplate CreateLocationStatsPhoneTemplate()
    {
        // The factory runs each time a cell is created, so every row gets its own grid and labels
        // rather than sharing views.
        return new DataTemplate(() =>
        {
            // The phone columns total 100+70+50+60+70 = 350 units, plus 2 of padding on each side.
            // Each row is 24 high plus 5 of padding above and below, so 34 in total.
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

            // Using nameof ties each binding path to the model property at compile time, so a
            // renamed property still binds. Column order here fixes the on-screen order of name,
            // Scheduled, Ready, InProgress and Completed.
            AddStatsLabel(grid, nameof(LocationStatsModel.LocationName), "statusCell1", 0);
            AddStatsLabel(grid, nameof(LocationStatsModel.Scheduled), "statsCell", 1);
            AddStatsLabel(grid, nameof(LocationStatsModel.Ready), "statsCell", 2);
            AddStatsLabel(grid, nameof(LocationStatsModel.InProgress), "statsCell", 3);
            AddStatsLabel(grid, nameof(LocationStatsModel.Completed), "statsCell", 4);

            // The returned ViewCell takes the list item as its BindingContext, and the label
            // bindings resolve against that item.
            return new ViewCell { View = grid };
        });
    }

    /// <summary>
    /// Places the label in row 0, the grid's only row, at the given column. Columns 0 to 4 match
    /// the five column definitions.
    /// </summary>
    private void AddStatsLabel(Grid grid, string path, string styleKey, int column)
    {
        var label = new Label();
        // This is a string path with no source, so it binds to whatever BindingContext the label
        // inherits from its cell.
        label.SetBinding(Label.TextProperty, path);
        label.Style = FindCellStyle(styleKey);
        grid.Add(label, column, 0);
    }

    private Style? FindCellStyle(string key)
    {
        // When the page lookup fails, value is reset and the application dictionary is tried. If
        // there is no current application, `?.` yields null, the comparison with true fails, and
        // the method falls through to null.
        if (Resources.TryGetValue(key, out var value) ||
            Application.Current?.Resources.TryGetValue(key, out value) == true)
            return value as Style;

        // A null style leaves the label with its default look instead of throwing.
        return null;
    }

    private DataTemplate CreateLocationStatsTemplate()
    {
        return new DataTemplate(() =>
        {
            // These columns total 200+100+100+125+100 = 625, which is wider than the phone row's
            // 350 for the same five fields.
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

    /// <summary>
    /// This returns the label rather than adding it, so the caller picks the grid cell.
    /// </summary>
    private Label CreateStatsLabel(string path, string styleKey)
    {
        var label = new Label
        {
            Style = FindStyle(styleKey)
        };
        // An explicit Binding with only a path behaves the same as the string overload used in
        // AddStatsLabel.
        label.SetBinding(Label.TextProperty, new Binding(path));
        return label;
    }

    /// <summary>
    /// This follows the same page-then-application lookup as FindCellStyle. A resource found under
    /// the key that is not a Style also gives null, because of the `as` cast.
    /// </summary>
    private Style FindStyle(string key)
    {
        if (Resources.TryGetValue(key, out var value) || Application.Current?.Resources.TryGetValue(key, out value) == true)
            return value as Style;
        return null;
    }

    private DataTemplate CreateExaminerStatsTemplate()
    {
        return new DataTemplate(() =>
        {
            // The examiner columns total 200+190+90+100+100 = 680. The second column is wide
            // because it holds the status text rather than a count.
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
                    new ColumnDefinition(new GridLength(190)),
                    new ColumnDefinition(new GridLength(90)),
                    new ColumnDefinition(new GridLength(100)),
                    new ColumnDefinition(new GridLength(100))
                }
            };

            grid.Add(CreateStatsLabel(nameof(ExaminerStatsModel.ExaminerName), "statusCell1"), 0, 0);
            // The status column uses the "statusCell" key, not "statsCell", so it can be styled
            // apart from the numeric cells.
            grid.Add(CreateStatsLabel(nameof(ExaminerStatsModel.Status), "statusCell"), 1, 0);
            grid.Add(CreateStatsLabel(nameof(ExaminerStatsModel.Ready), "statsCell"), 2, 0);
            grid.Add(CreateStatsLabel(nameof(ExaminerStatsModel.InProgress), "statsCell"), 3, 0);
            grid.Add(CreateStatsLabel(nameof(ExaminerStatsModel.Completed), "statsCell"), 4, 0);

            return new ViewCell { View = grid };
        });
    }

    /// <summary>
    /// Row of the per-examiner statistics list.
    /// </summary>
    private DataTemplate CreateExaminerStatsPhoneTemplate()
    {
        return new DataTemplate(() =>
        {
            // The phone examiner columns total 100+95+45+50+70 = 360.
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
                    new ColumnDefinition(new GridLength(95)),
                    new ColumnDefinition(new GridLength(45)),
                    new ColumnDefinition(new GridLength(50)),
                    new ColumnDefinition(new GridLength(70))
                }
            };

            AddStatsLabel(grid, nameof(ExaminerStatsModel.ExaminerName), "statusCell1", 0);
            AddStatsLabel(grid, nameof(ExaminerStatsModel.Status), "statusCell", 1);
            AddStatsLabel(grid, nameof(ExaminerStatsModel.Ready), "statsCell", 2);
            AddStatsLabel(grid, nameof(ExaminerStatsModel.InProgress), "statsCell", 3);
            AddStatsLabel(grid, nameof(ExaminerStatsModel.Completed), "statsCell", 4);

            return new ViewCell { View = grid };
        });
    }

    /// <summary>
    /// root must be assigned before LoadDataTemplate is called. A null root throws when the
    /// template method is invoked.
    /// </summary>
    private sealed class StatsTemplateLoader
    {
        internal PolyStatsPage root;
        internal object[] parentValues;

        /// <summary>
        /// A new DataTemplate is built on every call, and CreateContent runs its factory once,
        /// returning a single new ViewCell.
        /// </summary>
        internal object LoadDataTemplate() => root.CreateExaminerStatsTemplate().CreateContent();
    }

    private sealed class StatsPhoneTemplateLoader
    {
        internal PolyStatsPage root;
        internal object[] parentValues;

        internal object LoadDataTemplate() => root.CreateExaminerStatsPhoneTemplate().CreateContent();
    }

    private sealed class LocsTemplateLoader
    {
        internal PolyStatsPage root;
        internal object[] parentValues;

        internal object LoadDataTemplate() => root.CreateLocationStatsTemplate().CreateContent();
    }

    private sealed class LocsPhoneTemplateLoader
    {
        internal PolyStatsPage root;
        internal object[] parentValues;

        internal object LoadDataTemplate() => root.CreateLocationStatsPhoneTemplate().CreateContent();
    }
}
