using HQ.Models;
using HQ.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Collections.Generic;

namespace HQ
{
    public partial class PolygraphPage : ContentPage, IQueryAttributable
    {
        private PolygraphsViewModel _viewModel;
        private string _polyId;

        public PolygraphPage()
        {
            InitializeComponent();

            _viewModel = new PolygraphsViewModel();
            BindingContext = _viewModel;
        }

        #region Query Properties
        public string PolyId
        {
            get { return _polyId; }
            set
            {
                if (_polyId != value && value != null)
                {
                    _polyId = value;
                    OnPropertyChanged();
                    MessagingCenter.Send(this, "openExam", _polyId);
                }
            }

        }
        #endregion

        #region Query Properties
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.ContainsKey("PolyId"))
                PolyId = query["PolyId"].ToString();
        }
        #endregion

        #region Exam List Template
        private ViewCell CreateExamCell()
        {
            var cell = new ViewCell();

            cell.ContextActions.Add(new MenuItem { Text = "Exam Detail" });
            cell.ContextActions.Add(new MenuItem { Text = "Edit Person" });
            cell.ContextActions.Add(new MenuItem { Text = "Edit Schedule" });

            var manageExam = new MenuItem { Text = "Manage Exam" };
            manageExam.SetBinding(MenuItem.CommandProperty, "ManageExamCmd");
            cell.ContextActions.Add(manageExam);

            cell.ContextActions.Add(new MenuItem { Text = "Checklist" });

            var checkIn = new MenuItem { Text = "Check-In" };
            checkIn.SetBinding(MenuItem.CommandProperty, "CheckInCmd");
            cell.ContextActions.Add(checkIn);

            cell.ContextActions.Add(new MenuItem { Text = "Office Notes" });

            var detailReport = new MenuItem { Text = "Detail Report" };
            detailReport.SetBinding(MenuItem.CommandProperty, "DetailReportCmd");
            cell.ContextActions.Add(detailReport);

            cell.ContextActions.Add(new MenuItem { Text = "Reviewer" });

            var grid = new Grid { Padding = new Thickness(0, 0) };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(48) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var statusBar = new BoxView();
            Grid.SetColumn(statusBar, 0);
            Grid.SetRow(statusBar, 0);
            statusBar.SetBinding(BoxView.ColorProperty, "StatusColor");
            grid.Children.Add(statusBar);

            var icon = new Image
            {
                Source = ImageSource.FromFile("polymain.bmp"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                MinimumWidthRequest = 64
            };
            Grid.SetColumn(icon, 1);
            Grid.SetRow(icon, 0);
            grid.Children.Add(icon);

            var border = new Border
            {
                Stroke = Brush.Gray,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Colors.Transparent,
                Margin = new Thickness(2, 2),
                Padding = new Thickness(2, 2)
            };
            Grid.SetRow(border, 0);
            Grid.SetColumn(border, 2);

            var details = new VerticalStackLayout { VerticalOptions = LayoutOptions.Center };
            Grid.SetRow(details, 0);
            Grid.SetColumn(details, 1);

            details.Children.Add(CreateExamLabel("Examinee", "examListCell1U"));
            details.Children.Add(CreateExamLabel("Status", "examListCellBasic"));
            details.Children.Add(CreateExamLabel("TestTypeName", "examListCellBasic"));
            details.Children.Add(CreateExamLabel("ClientName", "examListCellBasic"));
            details.Children.Add(CreateExamLabel("ExaminerName", "examListCellBasic"));
            details.Children.Add(CreateExamLabel("Language", "examListCellBasic"));
            details.Children.Add(CreateExamLabel("FlagString", "examListCellBasic"));
            details.Children.Add(CreateExamLabel("OfficeNotes", "examListCellBasic"));

            border.Content = details;
            grid.Children.Add(border);

            cell.View = grid;
            return cell;
        }

        private Label CreateExamLabel(string path, string styleKey)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, path);
            label.Style = FindStyle(styleKey);
            return label;
        }

        private Style FindStyle(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }
        #endregion
    }
}
