/*
 * Builds the exam list. LoadExams clears Exams and requests exams for ExamDate, plus a second
 * request with no date unless ShowCurrentDateOnly is set. Update merges each answer, skipping
 * reviewed or finished exams unless ShowReviewedExams is set, and skipping any test series already
 * listed. An openExam message carries an id to open; if that exam is not listed yet, the id is
 * kept and retried after each later answer.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using TORSARIA;
using HQApp;
using Microsoft.Maui.Controls;
using static TORSARIA.Tests;

namespace HQ.ViewModels
{
    public class PolygraphsViewModel
    {
        public ObservableCollection<ExamData> Exams { get; set; } = new ObservableCollection<ExamData>();

        public DateTime ExamDate { get; set; } = DateTime.Today;

        public bool ShowReviewedExams { get; set; } = false;

        public bool ShowCurrentDateOnly { get; set; } = false;

        /// <summary>
        /// Pending id from openExam, cleared once its exam is found and opened.
        /// </summary>
        string OpenPolyId;

        public PolygraphsViewModel()
        {
            // Subscribed before the first load, so a message that arrives while the list is still
            // empty is kept in OpenPolyId.
            MessagingCenter.Subscribe<PolygraphPage, string>(this, "openExam", (sender, polyId) => this.OpenExam(polyId));
            this.LoadExams();
        }

        public void LoadExams()
        {
            // Clearing first lets the answers rebuild the list; overlap between the dated and
            // undated answers is dropped by the TestSeriesKey check in Update.
            this.Exams.Clear();

            TORSARIA.ExamData request = new TORSARIA.ExamData() { ExamDate = this.ExamDate };
            Requester.StartRequest(request, this.Update);

            if (!this.ShowCurrentDateOnly)
            {
                TORSARIA.ExamData pastRequest = new TORSARIA.ExamData() { ExamDate = null };
                Requester.StartRequest(pastRequest, this.Update);
            }
        }

        void Update(TORSARIA.ExamData inRequest)
        {
            if (inRequest.Result.Exams == null)
            {
                return;
            }

            foreach (ExamDataResult.ExamEntry entry in inRequest.Result.Exams)
            {
                // Hidden when reviewed, or when any of the complete, cancelled, voided or no-show
                // bits is set in Locked.
                if (!this.ShowReviewedExams && (entry.Reviewed || (entry.Locked & (ELockStatus.eComplete | ELockStatus.eCancelled | ELockStatus.eVoided | ELockStatus.eNoShow)) != 0))
                {
                    continue;
                }
                if (this.Exams.Any(e => e.TestSeriesKey == entry.TestSeriesKey))
                {
                    continue;
                }
                this.Exams.Add(new ExamData(entry));
            }

            if (this.OpenPolyId != null)
            {
                this.OpenExam(this.OpenPolyId);
            }
        }

        void OpenExam(string inPolyId)
        {
            this.OpenPolyId = inPolyId;

            // Compares the id with the text of the key's Index; an exam with a null key never
            // matches.
            ExamData exam = this.Exams.FirstOrDefault(e => e.TestSeriesKey?.Index.ToString() == inPolyId);
            if (exam == null)
            {
                return;
            }

            this.OpenPolyId = null;
            exam.ManageExamCmd.Execute(null);
        }
    }
}
