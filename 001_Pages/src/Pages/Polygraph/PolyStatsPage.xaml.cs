/*
 * Shows examiner and location exam counts for one date, in two lists side by side. Navigation
 * passes the date as a query attribute. Two requests are then started, and each calls back into
 * the Update overload for its type. That overload replaces the contents of the bound collection.
 */
using CommunityToolkit.Maui.Converters;
using HQ.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TORSARIA;
using HQApp;

namespace HQ
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PolyStatsPage : ContentPage, IQueryAttributable
    {
        private ListView statusList;
        private ListView locationList;

        public ObservableCollection<ExaminerStatsModel> ExaminerData { get; } = new ObservableCollection<ExaminerStatsModel>();

        public ObservableCollection<LocationStatsModel> LocationData { get; } = new ObservableCollection<LocationStatsModel>();

        public PolyStatsPage()
        {
            InitializeComponent();
            // The list bindings name ExaminerData and LocationData as paths, so the page must be
            // its own binding context for them to resolve.
            BindingContext = this;
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Without an exam date no request is started and both lists keep their rows.
            if (!query.ContainsKey("ExamDate"))
                return;

            DateTime examDate = (DateTime)query["ExamDate"];
            Requester.StartRequest(new ExaminerStats() { ExamDate = examDate }, this.Update);
            Requester.StartRequest(new LocationStats() { ExamDate = examDate }, this.Update);
        }

        void Update(ExaminerStats inRequest)
        {
            ExaminerData.Clear();
            // A null Stats list counts as empty, so the list is cleared and left with no rows.
            foreach (ExaminerStatsResult.ExaminerStatEntry stat in inRequest.Result.Stats ?? new List<ExaminerStatsResult.ExaminerStatEntry>())
            {
                ExaminerData.Add(new ExaminerStatsModel { ExaminerName = stat.ExaminerName, Status = stat.Status, Ready = stat.Ready, InProgress = stat.InProgress, Completed = stat.Completed });
            }
        }

        void Update(LocationStats inRequest)
        {
            LocationData.Clear();
            foreach (LocationStatsResult.LocationStatEntry stat in inRequest.Result.Stats ?? new List<LocationStatsResult.LocationStatEntry>())
            {
                LocationData.Add(new LocationStatsModel { LocationName = stat.LocationName, Scheduled = stat.Scheduled, Ready = stat.Ready, InProgress = stat.InProgress, Completed = stat.Completed });
            }
        }

        /// <summary>
        /// Builds the page in code; on a phone the header columns narrow, for example the examiner
        /// column is 100 rather than 200 units wide.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "Polygraph Statistics";

            bool isPhone = DeviceInfo.Idiom == DeviceIdiom.Phone;
            double smallSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            double captionSize = Device.GetNamedSize(NamedSize.Caption, typeof(Label));

            var statusCell1 = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Fill },
                    new Setter { Property = Label.FontSizeProperty, Value = smallSize },
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                    new Setter { Property = Label.TextColorProperty, Value = Colors.White },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                }
            };
            Resources.Add("statusCell1", statusCell1);

            Resources.Add("statusCell", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = Label.FontSizeProperty, Value = smallSize },
                    new Setter { Property = Label.TextColorProperty, Value = Colors.White },
                }
            });

            var statsCell = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Fill },
                    new Setter { Property = Label.FontSizeProperty, Value = smallSize },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.TextColorProperty, Value = Colors.White },
                }
            };
            Resources.Add("statsCell", statsCell);

            Resources.Add("statsCella", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Fill },
                    new Setter { Property = Label.FontSizeProperty, Value = smallSize },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.TextColorProperty, Value = Colors.White },
                }
            });

            Resources.Add("examListCell1U", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = Label.FontSizeProperty, Value = smallSize },
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                    new Setter { Property = Label.TextColorProperty, Value = Colors.White },
                    new Setter { Property = Label.PaddingProperty, Value = new Thickness(0, 0) },
                }
            });

            Resources.Add("examListCell1B", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = Label.FontSizeProperty, Value = captionSize },
                    new Setter { Property = Label.TextColorProperty, Value = Colors.White },
                }
            });

            Resources.Add("examListCell2U", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = Label.FontSizeProperty, Value = smallSize },
                    new Setter { Property = Label.TextColorProperty, Value = Colors.White },
                }
            });

            Resources.Add("examListCell2US", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = Label.FontSizeProperty, Value = captionSize },
                    new Setter { Property = Label.TextColorProperty, Value = Colors.White },
                }
            });

            Resources.Add("examListCell2B", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = Label.FontSizeProperty, Value = captionSize },
                    new Setter { Property = Label.TextColorProperty, Value = Colors.White },
                }
            });

            Resources.Add("examListCellBasic", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = Label.FontSizeProperty, Value = captionSize },
                    new Setter { Property = Label.TextColorProperty, Value = Colors.White },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(10, 0) },
                }
            });

            var statsDataTemplate = new DataTemplate();
            var statsLoader = new StatsTemplateLoader { root = this, parentValues = new object[] { statsDataTemplate, this } };
            statsDataTemplate.LoadTemplate = statsLoader.LoadDataTemplate;
            Resources.Add("statsDataTemplate", statsDataTemplate);

            var statsDataTemplatePhone = new DataTemplate();
            var statsPhoneLoader = new StatsPhoneTemplateLoader { root = this, parentValues = new object[] { statsDataTemplatePhone, this } };
            statsDataTemplatePhone.LoadTemplate = statsPhoneLoader.LoadDataTemplate;
            Resources.Add("statsDataTemplatePhone", statsDataTemplatePhone);

            var statsDataTemplateSelector = new StatDataTemplateSelector
            {
                MainTemplate = statsDataTemplate,
                PhoneTemplate = statsDataTemplatePhone
            };
            Resources.Add("statsDataTemplateSelector", statsDataTemplateSelector);

            var locsDataTemplate = new DataTemplate();
            var locsLoader = new LocsTemplateLoader { root = this, parentValues = new object[] { locsDataTemplate, this } };
            locsDataTemplate.LoadTemplate = locsLoader.LoadDataTemplate;
            Resources.Add("locsDataTemplate", locsDataTemplate);

            var locsDataTemplatePhone = new DataTemplate();
            var locsPhoneLoader = new LocsPhoneTemplateLoader { root = this, parentValues = new object[] { locsDataTemplatePhone, this } };
            locsDataTemplatePhone.LoadTemplate = locsPhoneLoader.LoadDataTemplate;
            Resources.Add("locsDataTemplatePhone", locsDataTemplatePhone);

            var locsDataTemplateSelector = new LocsDataTemplateSelector
            {
                MainTemplate = locsDataTemplate,
                PhoneTemplate = locsDataTemplatePhone
            };
            Resources.Add("locsDataTemplateSelector", locsDataTemplateSelector);

            var flex = new FlexLayout
            {
                Direction = FlexDirection.Row,
                JustifyContent = FlexJustify.SpaceEvenly,
                Wrap = FlexWrap.NoWrap,
                BackgroundColor = Colors.Transparent,
                Padding = new Thickness(10, 10),
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };

            // Examiner statistics
            var statsStack = new VerticalStackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            FlexLayout.SetGrow(statsStack, 1f);

            statsStack.Children.Add(new Label
            {
                Text = "Statistics",
                BackgroundColor = Colors.LightGrey,
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = Colors.DarkBlue,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            statusList = new ListView
            {
                Margin = new Thickness(0, 0),
                SelectionMode = ListViewSelectionMode.None,
                ItemTemplate = statsDataTemplateSelector,
                BackgroundColor = Colors.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            statusList.SetBinding(ListView.ItemsSourceProperty, "ExaminerData");

            var statsHeader = new Grid
            {
                Padding = new Thickness(2, 0),
                BackgroundColor = Colors.DarkBlue
            };
            statsHeader.RowDefinitions.Add(new RowDefinition(new GridLength(24)));
            statsHeader.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(isPhone ? 100d : 200d)));
            statsHeader.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(isPhone ? 95d : 190d)));
            statsHeader.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(isPhone ? 45d : 90d)));
            statsHeader.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(isPhone ? 50d : 100d)));
            statsHeader.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(isPhone ? 70d : 100d)));
            statsHeader.Add(new Label { Text = "Examiner", Style = statusCell1 }, 0, 0);
            statsHeader.Add(new Label { Text = "Status", Style = statusCell1 }, 1, 0);
            statsHeader.Add(new Label { Text = "Ready", Style = statsCell }, 2, 0);
            statsHeader.Add(new Label { Text = "Active", Style = statsCell }, 3, 0);
            statsHeader.Add(new Label { Text = isPhone ? "Complete" : "Completed", Style = statsCell }, 4, 0);
            statusList.Header = statsHeader;

            statsStack.Children.Add(statusList);
            flex.Children.Add(statsStack);

            // Location statistics
            var locsStack = new VerticalStackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            FlexLayout.SetGrow(locsStack, 1f);

            locsStack.Children.Add(new Label
            {
                Text = "Locations",
                BackgroundColor = Colors.LightGrey,
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = Colors.DarkBlue,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            locationList = new ListView
            {
                Margin = new Thickness(0, 0),
                SelectionMode = ListViewSelectionMode.None,
                ItemTemplate = locsDataTemplateSelector,
                BackgroundColor = Colors.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            locationList.SetBinding(ListView.ItemsSourceProperty, "LocationData");

            var locsHeader = new Grid
            {
                Padding = new Thickness(2, 0),
                BackgroundColor = Colors.DarkBlue,
                ColumnSpacing = 0
            };
            locsHeader.RowDefinitions.Add(new RowDefinition(new GridLength(24)));
            locsHeader.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(isPhone ? 100d : 200d)));
            locsHeader.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(isPhone ? 70d : 100d)));
            locsHeader.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(isPhone ? 50d : 100d)));
            locsHeader.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(isPhone ? 60d : 125d)));
            locsHeader.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(isPhone ? 70d : 100d)));
            locsHeader.Add(new Label { Text = "Location", Style = statusCell1 }, 0, 0);
            locsHeader.Add(new Label { Text = "Scheduled", Style = statsCell }, 1, 0);
            locsHeader.Add(new Label { Text = "Ready", Style = statsCell }, 2, 0);
            locsHeader.Add(new Label { Text = "Active", Style = statsCell }, 3, 0);
            locsHeader.Add(new Label { Text = isPhone ? "Complete" : "Completed", Style = statsCell }, 4, 0);
            locationList.Header = locsHeader;

            locsStack.Children.Add(locationList);
            flex.Children.Add(locsStack);

            Content = flex;
        }
    }
}
