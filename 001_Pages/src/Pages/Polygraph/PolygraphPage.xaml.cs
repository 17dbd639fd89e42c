using HQ.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using System;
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

            var examDataTemplate = new DataTemplate();
            var examLoader = new ct { root = this, parentValues = new object[] { examDataTemplate, this } };
            examDataTemplate.LoadTemplate = examLoader.LoadDataTemplate;
            examList.ItemTemplate = new ExamDataTemplateSelector
            {
                MainTemplate = examDataTemplate,
                PhoneTemplate = new DataTemplate(CreateExamCell)
            };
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

            if (query.ContainsKey("ExamDate"))
            {
                _viewModel.ExamDate = (DateTime)query["ExamDate"];
                _viewModel.ShowReviewedExams = (bool)query["ShowReviewedExams"];
                _viewModel.ShowCurrentDateOnly = (bool)query["ShowCurrentDateOnly"];
                _viewModel.LoadExams();
            }
        }
        #endregion

        #region Toolbar
        private async void optionsTB_Clicked(object sender, EventArgs e)
        {
            var args = new Dictionary<string, object>
            {
                { "ExamDate", _viewModel.ExamDate },
                { "ShowReviewedExams", _viewModel.ShowReviewedExams },
                { "ShowCurrentDateOnly", _viewModel.ShowCurrentDateOnly }
            };
            await Shell.Current.GoToAsync("polygraphOptions", args);
        }

        private async void statsTB_Clicked(object sender, EventArgs e)
        {
            var args = new Dictionary<string, object>
            {
                { "ExamDate", _viewModel.ExamDate }
            };
            await Shell.Current.GoToAsync("polygraphStats", args);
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

        private sealed partial class ct
        {
            internal PolygraphPage root;
            internal object[] parentValues;

            public ct()
            {
            }

            internal object LoadDataTemplate()
            {
                ViewCell _rootcell0 = new ViewCell();
                INameScope _scope0 = new NameScope();
                NameScope.SetNameScope(_rootcell0, _scope0);
                MenuItem _property0 = new MenuItem();
                _scope0.RegisterName("ec", _property0);
                _property0.SetValue(MenuItem.TextProperty, "Exam Detail");
                _property0.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("checklist.jpg"));
                _rootcell0.ContextActions.Add(_property0);
                MenuItem _property1 = new MenuItem();
                _scope0.RegisterName("em", _property1);
                _property1.SetValue(MenuItem.TextProperty, "Edit Person");
                _property1.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("edit_person.jpg"));
                _rootcell0.ContextActions.Add(_property1);
                MenuItem _property2 = new MenuItem();
                _scope0.RegisterName("es", _property2);
                _property2.SetValue(MenuItem.TextProperty, "Edit Schedule");
                _property2.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("edit_schedule.png"));
                _rootcell0.ContextActions.Add(_property2);
                MenuItem _property3 = new MenuItem();
                _scope0.RegisterName("mex", _property3);
                _property3.SetValue(MenuItem.TextProperty, "Manage Exam");
                _property3.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("manage_exam.jpg"));
                _property3.SetBinding(MenuItem.CommandProperty, new Binding("ManageExamCmd"));
                _rootcell0.ContextActions.Add(_property3);
                MenuItem _property4 = new MenuItem();
                _scope0.RegisterName("cl", _property4);
                _property4.SetValue(MenuItem.TextProperty, "Checklist");
                _property4.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("checklist.jpg"));
                _rootcell0.ContextActions.Add(_property4);
                MenuItem _property5 = new MenuItem();
                _scope0.RegisterName("cin", _property5);
                _property5.SetValue(MenuItem.TextProperty, "Check-In");
                _property5.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("checkin.jpg"));
                _property5.SetBinding(MenuItem.CommandProperty, new Binding("CheckInCmd"));
                _rootcell0.ContextActions.Add(_property5);
                MenuItem _property6 = new MenuItem();
                _scope0.RegisterName("on", _property6);
                _property6.SetValue(MenuItem.TextProperty, "Office Notes");
                _property6.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("office_notes.jpg"));
                _rootcell0.ContextActions.Add(_property6);
                MenuItem _property7 = new MenuItem();
                _scope0.RegisterName("dr", _property7);
                _property7.SetValue(MenuItem.TextProperty, "Detail Report");
                _property7.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("print_report.jpg"));
                _property7.SetBinding(MenuItem.CommandProperty, new Binding("DetailReportCmd"));
                _rootcell0.ContextActions.Add(_property7);
                MenuItem _property8 = new MenuItem();
                _scope0.RegisterName("rv", _property8);
                _property8.SetValue(MenuItem.TextProperty, "Reviewer");
                _property8.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("reviewed.jpg"));
                _rootcell0.ContextActions.Add(_property8);
                Grid _property9 = new Grid();
                _scope0.RegisterName("exam_listView_cell_grid", _property9);
                _property9.SetValue(Layout.PaddingProperty, new Thickness(0.0, 0.0));
                RowDefinition _collection94 = new RowDefinition();
                _collection94.SetValue(RowDefinition.HeightProperty, new GridLength(48.0));
                _property9.RowDefinitions.Add(_collection94);
                ColumnDefinition _collection95 = new ColumnDefinition();
                _collection95.SetValue(ColumnDefinition.WidthProperty, new GridLength(10.0));
                _property9.ColumnDefinitions.Add(_collection95);
                ColumnDefinition _collection96 = new ColumnDefinition();
                _collection96.SetValue(ColumnDefinition.WidthProperty, new GridLength(48.0));
                _property9.ColumnDefinitions.Add(_collection96);
                ColumnDefinition _collection97 = new ColumnDefinition();
                _collection97.SetValue(ColumnDefinition.WidthProperty, new GridLength(300.0));
                _property9.ColumnDefinitions.Add(_collection97);
                ColumnDefinition _collection98 = new ColumnDefinition();
                _collection98.SetValue(ColumnDefinition.WidthProperty, new GridLength(300.0));
                _property9.ColumnDefinitions.Add(_collection98);
                ColumnDefinition _collection99 = new ColumnDefinition();
                _collection99.SetValue(ColumnDefinition.WidthProperty, new GridLength(200.0));
                _property9.ColumnDefinitions.Add(_collection99);
                ColumnDefinition _collection100 = new ColumnDefinition();
                _collection100.SetValue(ColumnDefinition.WidthProperty, new GridLength(1, GridUnitType.Star));
                _property9.ColumnDefinitions.Add(_collection100);
                BoxView _property10 = new BoxView();
                _scope0.RegisterName("statusColor", _property10);
                _property10.SetValue(Grid.ColumnProperty, 0);
                _property10.SetValue(Grid.RowProperty, 0);
                _property10.SetBinding(BoxView.ColorProperty, new Binding("StatusColor"));
                _property9.Children.Add(_property10);
                Image _property11 = new Image();
                _scope0.RegisterName("touch_img", _property11);
                _property11.SetBinding(Image.SourceProperty, new Binding("ThumbnailImage"));
                _property11.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
                _property11.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                _property11.SetValue(Grid.ColumnProperty, 1);
                _property11.SetValue(Grid.RowProperty, 0);
                _property11.SetValue(VisualElement.MinimumWidthRequestProperty, 64.0);
                _property9.Children.Add(_property11);
                VerticalStackLayout _property12 = new VerticalStackLayout();
                _scope0.RegisterName("stack1", _property12);
                _property12.SetValue(Grid.RowProperty, 0);
                _property12.SetValue(Grid.ColumnProperty, 2);
                _property12.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                Label _property13 = new Label();
                _property13.SetBinding(Label.TextProperty, new Binding("Examinee"));
                _property13.SetValue(VisualElement.StyleProperty, FindStyleResource("examListCell1U"));
                _property12.Children.Add(_property13);
                Label _property14 = new Label();
                _property14.SetBinding(Label.TextProperty, new Binding("Status"));
                _property14.SetValue(VisualElement.StyleProperty, FindStyleResource("examListCell1B"));
                _property12.Children.Add(_property14);
                _property9.Children.Add(_property12);
                VerticalStackLayout _property15 = new VerticalStackLayout();
                _scope0.RegisterName("stack2", _property15);
                _property15.SetValue(Grid.RowProperty, 0);
                _property15.SetValue(Grid.ColumnProperty, 3);
                _property15.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                Label _property16 = new Label();
                _property16.SetBinding(Label.TextProperty, new Binding("TestTypeName"));
                _property16.SetValue(VisualElement.StyleProperty, FindStyleResource("examListCell2U"));
                _property15.Children.Add(_property16);
                Label _property17 = new Label();
                _property17.SetBinding(Label.TextProperty, new Binding("ClientName"));
                _property17.SetValue(VisualElement.StyleProperty, FindStyleResource("examListCell2B"));
                _property15.Children.Add(_property17);
                _property9.Children.Add(_property15);
                VerticalStackLayout _property18 = new VerticalStackLayout();
                _scope0.RegisterName("stack3", _property18);
                _property18.SetValue(Grid.RowProperty, 0);
                _property18.SetValue(Grid.ColumnProperty, 4);
                _property18.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                Label _property19 = new Label();
                _property19.SetBinding(Label.TextProperty, new Binding("ExaminerName"));
                _property19.SetValue(VisualElement.StyleProperty, FindStyleResource("examListCell2U"));
                _property18.Children.Add(_property19);
                Label _property20 = new Label();
                _property20.SetBinding(Label.TextProperty, new Binding("Language"));
                _property20.SetValue(VisualElement.StyleProperty, FindStyleResource("examListCell2B"));
                _property18.Children.Add(_property20);
                _property9.Children.Add(_property18);
                VerticalStackLayout _property21 = new VerticalStackLayout();
                _scope0.RegisterName("stack4", _property21);
                _property21.SetValue(Grid.RowProperty, 0);
                _property21.SetValue(Grid.ColumnProperty, 5);
                _property21.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                Label _property22 = new Label();
                _scope0.RegisterName("etrNo", _property22);
                _property22.SetBinding(Label.TextProperty, new Binding("OfficeNotes"));
                _property22.SetValue(VisualElement.StyleProperty, FindStyleResource("examListCell2US"));
                _property21.Children.Add(_property22);
                Label _property23 = new Label();
                _property23.SetBinding(Label.TextProperty, new Binding("FlagString"));
                _property23.SetValue(VisualElement.StyleProperty, FindStyleResource("examListCell2B"));
                _property21.Children.Add(_property23);
                _property9.Children.Add(_property21);
                _rootcell0.View = _property9;
                return _rootcell0;
            }

            private object FindStyleResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                            return value;
                    }
                }
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                    return appValue;
                return null;
            }
        }
    }
}
