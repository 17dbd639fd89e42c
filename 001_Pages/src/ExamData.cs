/*
 * Wraps one exam entry from the server for display in a list row. The constructor copies the
 * entry's values and then builds three row commands. The display properties (examinee name, status
 * text, flag names, status colour, thumbnail) are all computed from those copied values. Manage
 * replaces the first window's page, and check-in navigates through Shell with this object
 * attached. Detail report starts a request whose callback, Update, saves any returned file data as
 * a zip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using TORSARIA;
using HQApp;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using static TORSARIA.Tests;

namespace HQ
{
    /// <summary>
    /// An exam of the exam list: the entry of <see cref="ExamDataResult"/> and what its rows show.
    /// </summary>
    public class ExamData : ExamDataResult.ExamEntry
    {
        /// <summary>
        /// Concatenation treats a null name part as empty, so "Ann" and "Lee" give "Ann Lee" and a
        /// null first name gives " Lee".
        /// </summary>
        public string Examinee => EmployeeFName + " " + EmployeeLName;

        public string Status => Tests.Status(Locked);

        /// <summary>
        /// A null flag list yields an empty string instead of throwing; flags named A and B give
        /// "A, B".
        /// </summary>
        public string FlagString => Flags == null ? string.Empty : string.Join(", ", Flags.Select(f => f.Name));

        public Color StatusColor
        {
            get
            {
                // Locked is a bit set, and the checks run in priority order, so the first match
                // wins: complete plus cancelled is red, and started plus checked-in is yellow.
                if ((Locked & (ELockStatus.eCancelled | ELockStatus.eVoided | ELockStatus.eNoShow)) != 0)
                    return Colors.Red;
                if ((Locked & ELockStatus.eComplete) != 0)
                    return Colors.Green;
                if ((Locked & ELockStatus.eExamStarted) != 0)
                    return Colors.Yellow;
                if ((Locked & ELockStatus.eCheckedIn) != 0)
                    return Colors.LightBlue;
                return Colors.Gray;
            }
        }

        /// <summary>
        /// The bytes are wrapped in a stream factory, so the image source opens its own stream when
        /// it loads.
        /// </summary>
        public ImageSource ThumbnailImage => Thumbnail == null ? null : ImageSource.FromStream(() => new System.IO.MemoryStream(Thumbnail));

        /// <summary>
        /// The commands are assigned only by SetupCommands, which the constructor calls last.
        /// </summary>
        public ICommand ManageExamCmd { get; private set; }

        public ICommand CheckInCmd { get; private set; }

        public ICommand DetailReportCmd { get; private set; }

        /// <summary>Constructor</summary>
        public ExamData(ExamDataResult.ExamEntry inEntry)
        {
            // The base part of this object is filled field by field from the entry passed in.
            TestSeriesKey    = inEntry.TestSeriesKey;
            TestType         = inEntry.TestType;
            ExamDate         = inEntry.ExamDate;
            CheckInTime      = inEntry.CheckInTime;
            QuestionCount    = inEntry.QuestionCount;
            ServerTime       = inEntry.ServerTime;
            ScheduleKey      = inEntry.ScheduleKey;
            ScheduleDateTime = inEntry.ScheduleDateTime;
            EmployeeKey      = inEntry.EmployeeKey;
            EmployeeFName    = inEntry.EmployeeFName;
            EmployeeLName    = inEntry.EmployeeLName;
            ClientKey        = inEntry.ClientKey;
            ClientName       = inEntry.ClientName;
            TestTypeKey      = inEntry.TestTypeKey;
            TestTypeName     = inEntry.TestTypeName;
            ExaminerKey      = inEntry.ExaminerKey;
            ExaminerName     = inEntry.ExaminerName;
            LocationKey      = inEntry.LocationKey;
            LocationName     = inEntry.LocationName;
            Language         = inEntry.Language;
            Reviewed         = inEntry.Reviewed;
            Locked           = inEntry.Locked;
            SchStatus        = inEntry.SchStatus;
            OfficeNotes      = inEntry.OfficeNotes;
            PaymentKey       = inEntry.PaymentKey;
            Flags            = inEntry.Flags;
            Thumbnail        = inEntry.Thumbnail;

            // This runs after the copy; the commands capture this object and read its values only
            // when executed.
            SetupCommands();
        }

        private void SetupCommands()
        {
            ManageExamCmd = new Command(() =>
            {
                // This swaps the first window's whole page for a manage shell built on this exam,
                // rather than pushing onto the current navigation.
                Application.Current.Windows[0].Page = new ManageExamShell(this);
            });

            CheckInCmd = new Command(async () =>
            {
                var tempDic = new Dictionary<string, object>();
                // The target page receives this object under the "ExamData" key.
                tempDic.Add("ExamData", this);
                await Shell.Current.GoToAsync($"CheckInPage", tempDic);
            });

            DetailReportCmd = new Command(() =>
            {
                PolyDetailReport request = new PolyDetailReport() { TestSeriesKey = this.TestSeriesKey };
                // Update is called back with the finished request.
                Requester.StartRequest(request, this.Update);
            });
        }

        void Update(PolyDetailReport inRequest)
        {
            // With no file data, nothing is saved and nothing is reported.
            if (inRequest.Result.FileData == null)
            {
                return;
            }

            // A series index of 42 names the file "DetailReport_42.zip"; the date falls back to
            // ScheduleDateTime when ExamDate is null.
            SaveFile save = new SaveFile(inRequest.Result.FileData, "DetailReport_" + this.TestSeriesKey.Index + ".zip", this.ExamDate ?? this.ScheduleDateTime);
            Requester.StartRequest(save, _ => { });
        }
    }
}
