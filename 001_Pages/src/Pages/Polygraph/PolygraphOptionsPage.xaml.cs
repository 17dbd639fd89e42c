/*
 * Holds the options for an exam list: a date and two flags. The user sets them with back, today
 * and forward buttons, a date picker and two check boxes. ApplyQueryAttributes first fills the
 * fields and controls from the incoming query, and the event handlers then change only the fields.
 * When the page disappears, the three values go into a dictionary with the same keys. After a
 * dispatch, that dictionary is passed to the shown page if it is a PolygraphPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using HQApp;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;

namespace HQ
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PolygraphOptionsPage : ContentPage, IQueryAttributable
    {
        /// <summary>
        /// This starts at DateTime.Now, so it keeps the time of day until the Today button resets
        /// it to midnight.
        /// </summary>
        DateTime ExamDate;
        bool ShowReviewedExams;
        bool ShowCurrentDateOnly;

        public PolygraphOptionsPage()
        {
            InitializeComponent();
            this.ExamDate = DateTime.Now;
            ShowReviewedExams = false;
            ShowCurrentDateOnly = false;
        }

        /// <summary>
        /// This is only called from date buttons.  Initial date is set by ApplyQueryAttributes.
        /// It updates the datePicker, but not when that is the source
        /// </summary>
        void SetDate(DateTime inDate, bool inUpdatePicker = true)
        {
            ExamDate = inDate;
            // The picker handler passes false, because the picker already holds this date.
            if (inUpdatePicker) datePickerBtn.Date = ExamDate;
        }

        // Show Inactive Tests toggle button
        void showInactiveTests_CheckedChanged(System.Object sender, Microsoft.Maui.Controls.CheckedChangedEventArgs e)
        {
            ShowReviewedExams = e.Value;
        }


        // This Date Only toggle button
        void showCurrentExamsOnly_CheckedChanged(System.Object sender, Microsoft.Maui.Controls.CheckedChangedEventArgs e)
        {
            ShowCurrentDateOnly = e.Value;
        }

        void dateBackBtn_Clicked(object sender, EventArgs e)
        {
            // AddDays steps across month and year boundaries and keeps the time of day.
            SetDate(ExamDate.AddDays(-1));
        }

        void dateToday_Clicked(object sender, EventArgs e)
        {
            SetDate(DateTime.Today);
        }

        void dateForwardBtn_Clicked(object sender, EventArgs e)
        {
            SetDate(ExamDate.AddDays(1));
        }

        void datePickerBtn_DateSelected(object sender, Microsoft.Maui.Controls.DateChangedEventArgs e)
        {
            SetDate(datePickerBtn.Date, false);
        }

        protected override void OnDisappearing()
        {
            // These keys must match the ones ApplyQueryAttributes reads, because the exam list
            // receives the dictionary through that same kind of method.
            Dictionary<string, object> args = new Dictionary<string, object>
            {
                { "ExamDate", ExamDate },
                { "ShowCurrentDateOnly", ShowCurrentDateOnly },
                { "ShowReviewedExams", ShowReviewedExams }
            };
            // the page is already being left: once that is done, hand the options to the exam list if it is the page shown
            Dispatcher.Dispatch(() => (Shell.Current.CurrentPage as PolygraphPage)?.ApplyQueryAttributes(args));
            base.OnDisappearing();
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // If a key is missing, the indexer throws. If a key holds a value of another type,
            // "as" gives null and the current field value stays.
            DateTime? qDate = query["ExamDate"] as DateTime?;
            if (qDate.HasValue)
            {
                ExamDate = qDate.Value;
            }
            // The picker is set even when the query has no date, so it still shows the field's
            // current value.
            datePickerBtn.Date = ExamDate;
            bool? qFlag = query["ShowReviewedExams"] as bool?;
            if (qFlag.HasValue)
            {
                ShowReviewedExams = qFlag.Value;
            }
            showInactiveTests.IsChecked = ShowReviewedExams;
            qFlag = query["ShowCurrentDateOnly"] as bool?;
            if (qFlag.HasValue)
            {
                ShowCurrentDateOnly = qFlag.Value;
            }
            showCurrentExamsOnly.IsChecked = ShowCurrentDateOnly;
        }
    }
}
