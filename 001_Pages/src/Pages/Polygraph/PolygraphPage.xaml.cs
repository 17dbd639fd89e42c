/*
 * Shows a list of polygraph exams bound to a PolygraphsViewModel and wires it to Shell navigation.
 * The constructor makes the view model the page's binding context and gives the exam list a
 * template selector holding two row templates: a wide six-column row built by ExamRowLoader and a
 * narrower three-column row built by CreateExamCell. Shell delivers query values through
 * ApplyQueryAttributes. A PolyId value is broadcast as an "openExam" message, and an ExamDate
 * value together with two filter flags reloads the exams. The toolbar handlers pass the current
 * date and flags to other routes under the same keys that ApplyQueryAttributes reads.
 */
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
        /// <summary>
        /// Created once in the constructor and kept for the page's lifetime, so the filters set by
        /// ApplyQueryAttributes and read by the toolbar handlers are always on the same instance.
        /// </summary>
        private PolygraphsViewModel _viewModel;
        /// <summary>
        /// Backing field for PolyId; the setter never stores null, so once set it holds the last
        /// distinct id received.
        /// </summary>
        private string _polyId;

        public PolygraphPage()
        {
            // Must run first: it creates the XAML-named elements such as examList, which is used a
            // few lines below.
            InitializeComponent();

            _viewModel = new PolygraphsViewModel();
            // The page binds to the view model, while each list row binds to its own exam item,
            // which is why the row templates use item paths such as "Examinee".
            BindingContext = _viewModel;

            // The template has no type or factory of its own; LoadTemplate is called each time the
            // list needs a row, so every row gets fresh views from LoadDataTemplate.
            var examDataTemplate = new DataTemplate();
            // parentValues holds the template and the page in that order; FindStyleResource
            // searches them in order, and only the page is a VisualElement, so the page's
            // resources are the ones searched before the application's.
            var examLoader = new ExamRowLoader { root = this, parentValues = new object[] { examDataTemplate, this } };
            examDataTemplate.LoadTemplate = examLoader.LoadDataTemplate;
            // Both templates bind to the same item properties and commands, so either one can show
            // any exam item.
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
                // Null and repeated values are ignored, so navigating twice with PolyId "42" sends
                // the "openExam" message once, not twice.
                if (_polyId != value && value != null)
                {
                    _polyId = value;
                    // With no argument, the caller's member name is used, so listeners receive
                    // "PolyId".
                    OnPropertyChanged();
                    // Subscribers registered for "openExam" with PolygraphPage as the sender type
                    // receive the id string; the page itself is the sender.
                    MessagingCenter.Send(this, "openExam", _polyId);
                }
            }

        }
        #endregion

        #region Query Properties
        /// <summary>
        /// Shell calls this with the navigation parameters; the two keys are handled independently,
        /// so a query may carry a PolyId, the exam filters, or both.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.ContainsKey("PolyId"))
                PolyId = query["PolyId"].ToString();

            // ExamDate is the trigger. When it is present, both "ShowReviewedExams" and
            // "ShowCurrentDateOnly" must also be present, or the indexer throws
            // KeyNotFoundException. The casts unbox, so the values must be a DateTime and bools
            // exactly, or InvalidCastException is thrown.
            if (query.ContainsKey("ExamDate"))
            {
                _viewModel.ExamDate = (DateTime)query["ExamDate"];
                _viewModel.ShowReviewedExams = (bool)query["ShowReviewedExams"];
                _viewModel.ShowCurrentDateOnly = (bool)query["ShowCurrentDateOnly"];
                // Called only after all three filters are assigned, so the load sees the new date
                // and both flags together.
                _viewModel.LoadExams();
            }
        }
        #endregion

        #region Toolbar
        /// <summary>
        /// The handler is async void, so an exception from navigation is not returned to a caller.
        /// The three keys match those ApplyQueryAttributes reads, so values passed back under them
        /// restore the same filters.
        /// </summary>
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

        /// <summary>
        /// Only the exam date is passed here; the two filter flags are not sent to the stats route.
        /// </summary>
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
        /// <summary>
        /// Builds the narrower row in code: a 10-wide status strip, a 48-wide fixed icon, and a
        /// bordered stack of eight labels filling the rest. Its context actions have the same nine
        /// texts as the wide row, but no icons. As in the wide row, only Manage Exam, Check-In and
        /// Detail Report are bound to commands, resolved against the row's exam item.
        /// </summary>
        private ViewCell CreateExamCell()
        {
            var cell = new ViewCell();

            cell.ContextActions.Add(new MenuItem { Text = "Exam Detail" });
            cell.ContextActions.Add(new MenuItem { Text = "Edit Person" });
            cell.ContextActions.Add(new MenuItem { Text = "Edit Schedule" });

            var manageExam = new MenuItem { Text = "Manage Exam" };
            // The binding is set on the menu item, so it resolves against the cell's binding
            // context, which is the exam item, not the page's view model.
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
            // An Auto row height lets the cell grow to fit all eight stacked labels, unlike the
            // fixed 48 height of the wide row.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(48) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var statusBar = new BoxView();
            Grid.SetColumn(statusBar, 0);
            Grid.SetRow(statusBar, 0);
            // The strip's colour comes from each item's StatusColor, so the first column shows
            // status at a glance.
            statusBar.SetBinding(BoxView.ColorProperty, "StatusColor");
            grid.Children.Add(statusBar);

            // The icon is the same fixed file for every row, whereas the wide row binds
            // ThumbnailImage per item.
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

            // The border takes the star column; the label stack becomes its content below, so the
            // border, not the stack, is the grid child in column 2.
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

            // The first line uses its own style key; the remaining seven share
            // "examListCellBasic".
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

        /// <summary>
        /// The path is relative to the row's exam item. If FindStyle finds nothing, the style is
        /// null and the label keeps its default look.
        /// </summary>
        private Label CreateExamLabel(string path, string styleKey)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, path);
            label.Style = FindStyle(styleKey);
            return label;
        }

        /// <summary>
        /// Looks in the page's resources first and then the application's, so a page entry wins
        /// when both define the same key. The as-cast returns null for a value that is not a Style,
        /// as does a key found in neither dictionary.
        /// </summary>
        private Style FindStyle(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }
        #endregion

        private sealed partial class ExamRowLoader
        {
            internal PolygraphPage root;
            /// <summary>
            /// Searched in order by FindStyleResource; entries that are not VisualElements are
            /// skipped.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// The fields are filled by the object initializer in the page constructor, so they are
            /// set before LoadDataTemplate is first called.
            /// </summary>
            public ExamRowLoader()
            {
            }

            /// <summary>
            /// Builds the wide row. It has nine context actions with icons, the same three command
            /// bindings as CreateExamCell, and one fixed-height row split into six columns. Each of
            /// the four text columns holds a two-label stack. Each call returns a new cell, so rows
            /// share no views.
            /// </summary>
            internal object LoadDataTemplate()
            {
                ViewCell cell = new ViewCell();
                // A fresh name scope is attached to each cell, so every row can register the same
                // names ("ec", "stack1", and so on) without clashing with other rows.
                INameScope scope = new NameScope();
                NameScope.SetNameScope(cell, scope);
                MenuItem examDetailItem = new MenuItem();
                scope.RegisterName("ec", examDetailItem);
                examDetailItem.SetValue(MenuItem.TextProperty, "Exam Detail");
                examDetailItem.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("checklist.jpg"));
                cell.ContextActions.Add(examDetailItem);
                MenuItem editPersonItem = new MenuItem();
                scope.RegisterName("em", editPersonItem);
                editPersonItem.SetValue(MenuItem.TextProperty, "Edit Person");
                editPersonItem.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("edit_person.jpg"));
                cell.ContextActions.Add(editPersonItem);
                MenuItem editScheduleItem = new MenuItem();
                scope.RegisterName("es", editScheduleItem);
                editScheduleItem.SetValue(MenuItem.TextProperty, "Edit Schedule");
                editScheduleItem.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("edit_schedule.png"));
                cell.ContextActions.Add(editScheduleItem);
                MenuItem manageExamItem = new MenuItem();
                scope.RegisterName("mex", manageExamItem);
                manageExamItem.SetValue(MenuItem.TextProperty, "Manage Exam");
                manageExamItem.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("manage_exam.jpg"));
                manageExamItem.SetBinding(MenuItem.CommandProperty, new Binding("ManageExamCmd"));
                cell.ContextActions.Add(manageExamItem);
                MenuItem checklistItem = new MenuItem();
                scope.RegisterName("cl", checklistItem);
                checklistItem.SetValue(MenuItem.TextProperty, "Checklist");
                checklistItem.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("checklist.jpg"));
                cell.ContextActions.Add(checklistItem);
                MenuItem checkInItem = new MenuItem();
                scope.RegisterName("cin", checkInItem);
                checkInItem.SetValue(MenuItem.TextProperty, "Check-In");
                checkInItem.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("checkin.jpg"));
                checkInItem.SetBinding(MenuItem.CommandProperty, new Binding("CheckInCmd"));
                cell.ContextActions.Add(checkInItem);
                MenuItem officeNotesItem = new MenuItem();
                scope.RegisterName("on", officeNotesItem);
                officeNotesItem.SetValue(MenuItem.TextProperty, "Office Notes");
                officeNotesItem.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("office_notes.jpg"));
                cell.ContextActions.Add(officeNotesItem);
                MenuItem detailReportItem = new MenuItem();
                scope.RegisterName("dr", detailReportItem);
                detailReportItem.SetValue(MenuItem.TextProperty, "Detail Report");
                detailReportItem.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("print_report.jpg"));
                detailReportItem.SetBinding(MenuItem.CommandProperty, new Binding("DetailReportCmd"));
                cell.ContextActions.Add(detailReportItem);
                MenuItem reviewerItem = new MenuItem();
                scope.RegisterName("rv", reviewerItem);
                reviewerItem.SetValue(MenuItem.TextProperty, "Reviewer");
                reviewerItem.SetValue(MenuItem.IconImageSourceProperty, ImageSource.FromFile("reviewed.jpg"));
                cell.ContextActions.Add(reviewerItem);
                Grid grid = new Grid();
                scope.RegisterName("exam_listView_cell_grid", grid);
                grid.SetValue(Layout.PaddingProperty, new Thickness(0.0, 0.0));
                RowDefinition row = new RowDefinition();
                // The height is fixed at 48, so each two-label stack must fit in 48 units; taller
                // text is not given more room.
                row.SetValue(RowDefinition.HeightProperty, new GridLength(48.0));
                grid.RowDefinitions.Add(row);
                ColumnDefinition statusColumn = new ColumnDefinition();
                statusColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(10.0));
                grid.ColumnDefinitions.Add(statusColumn);
                ColumnDefinition thumbnailColumn = new ColumnDefinition();
                thumbnailColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(48.0));
                grid.ColumnDefinitions.Add(thumbnailColumn);
                ColumnDefinition examineeColumn = new ColumnDefinition();
                // The fixed widths add up to 10 + 48 + 300 + 300 + 200 = 858. On a list 1000 wide,
                // the star notes column gets the remaining 142, and on one narrower than 858 it
                // gets none.
                examineeColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(300.0));
                grid.ColumnDefinitions.Add(examineeColumn);
                ColumnDefinition testTypeColumn = new ColumnDefinition();
                testTypeColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(300.0));
                grid.ColumnDefinitions.Add(testTypeColumn);
                ColumnDefinition examinerColumn = new ColumnDefinition();
                examinerColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(200.0));
                grid.ColumnDefinitions.Add(examinerColumn);
                ColumnDefinition notesColumn = new ColumnDefinition();
                notesColumn.SetValue(ColumnDefinition.WidthProperty, new GridLength(1, GridUnitType.Star));
                grid.ColumnDefinitions.Add(notesColumn);
                BoxView statusBar = new BoxView();
                scope.RegisterName("statusColor", statusBar);
                statusBar.SetValue(Grid.ColumnProperty, 0);
                statusBar.SetValue(Grid.RowProperty, 0);
                statusBar.SetBinding(BoxView.ColorProperty, new Binding("StatusColor"));
                grid.Children.Add(statusBar);
                Image thumbnail = new Image();
                scope.RegisterName("touch_img", thumbnail);
                // Unlike the phone row's fixed file, the thumbnail comes from each item's
                // ThumbnailImage.
                thumbnail.SetBinding(Image.SourceProperty, new Binding("ThumbnailImage"));
                thumbnail.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
                thumbnail.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                thumbnail.SetValue(Grid.ColumnProperty, 1);
                thumbnail.SetValue(Grid.RowProperty, 0);
                thumbnail.SetValue(VisualElement.MinimumWidthRequestProperty, 64.0);
                grid.Children.Add(thumbnail);
                // Each stack pairs an upper and a lower label: examinee and status, test type and
                // client, examiner and language, office notes and flags.
                VerticalStackLayout examineeStack = new VerticalStackLayout();
                scope.RegisterName("stack1", examineeStack);
                examineeStack.SetValue(Grid.RowProperty, 0);
                examineeStack.SetValue(Grid.ColumnProperty, 2);
                examineeStack.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                Label examineeLabel = new Label();
                examineeLabel.SetBinding(Label.TextProperty, new Binding("Examinee"));
                // Styles are looked up once, when the cell is built, not re-resolved later.
                examineeLabel.SetValue(VisualElement.StyleProperty, FindStyleResource("examListCell1U"));
                examineeStack.Children.Add(examineeLabel);
                Label statusLabel = new Label();
                statusLabel.SetBinding(Label.TextProperty, new Binding("Status"));
                statusLabel.SetValue(VisualElement.StyleProperty, FindStyleResource("examListCell1B"));
                examineeStack.Children.Add(statusLabel);
                grid.Children.Add(examineeStack);
                VerticalStackLayout testTypeStack = new VerticalStackLayout();
                scope.RegisterName("stack2", testTypeStack);
                testTypeStack.SetValue(Grid.RowProperty, 0);
                testTypeStack.SetValue(Grid.ColumnProperty, 3);
                testTypeStack.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                Label testTypeLabel = new Label();
                testTypeLabel.SetBinding(Label.TextProperty, new Binding("TestTypeName"));
                testTypeLabel.SetValue(VisualElement.StyleProperty, FindStyleResource("examListCell2U"));
                testTypeStack.Children.Add(testTypeLabel);
                Label clientLabel = new Label();
                clientLabel.SetBinding(Label.TextProperty, new Binding("ClientName"));
                clientLabel.SetValue(VisualElement.StyleProperty, FindStyleResource("examListCell2B"));
                testTypeStack.Children.Add(clientLabel);
                grid.Children.Add(testTypeStack);
                VerticalStackLayout examinerStack = new VerticalStackLayout();
                scope.RegisterName("stack3", examinerStack);
                examinerStack.SetValue(Grid.RowProperty, 0);
                examinerStack.SetValue(Grid.ColumnProperty, 4);
                examinerStack.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                Label examinerLabel = new Label();
                examinerLabel.SetBinding(Label.TextProperty, new Binding("ExaminerName"));
                examinerLabel.SetValue(VisualElement.StyleProperty, FindStyleResource("examListCell2U"));
                examinerStack.Children.Add(examinerLabel);
                Label languageLabel = new Label();
                languageLabel.SetBinding(Label.TextProperty, new Binding("Language"));
                languageLabel.SetValue(VisualElement.StyleProperty, FindStyleResource("examListCell2B"));
                examinerStack.Children.Add(languageLabel);
                grid.Children.Add(examinerStack);
                VerticalStackLayout notesStack = new VerticalStackLayout();
                scope.RegisterName("stack4", notesStack);
                notesStack.SetValue(Grid.RowProperty, 0);
                notesStack.SetValue(Grid.ColumnProperty, 5);
                notesStack.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                Label officeNotesLabel = new Label();
                scope.RegisterName("etrNo", officeNotesLabel);
                officeNotesLabel.SetBinding(Label.TextProperty, new Binding("OfficeNotes"));
                // The office notes label has its own style key, "examListCell2US"; the other upper
                // labels in columns 3 and 4 use "examListCell2U".
                officeNotesLabel.SetValue(VisualElement.StyleProperty, FindStyleResource("examListCell2US"));
                notesStack.Children.Add(officeNotesLabel);
                Label flagsLabel = new Label();
                flagsLabel.SetBinding(Label.TextProperty, new Binding("FlagString"));
                flagsLabel.SetValue(VisualElement.StyleProperty, FindStyleResource("examListCell2B"));
                notesStack.Children.Add(flagsLabel);
                grid.Children.Add(notesStack);
                cell.View = grid;
                return cell;
            }

            /// <summary>
            /// Returns the first value found under the key, searching each parent's resources and
            /// then the application's, or null when none has it. Unlike FindStyle, it does no cast
            /// to Style, so the raw value is what gets assigned to StyleProperty.
            /// </summary>
            private object FindStyleResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        // The DataTemplate entry fails the VisualElement test and is skipped, so
                        // in practice only the page's resources are searched here.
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
