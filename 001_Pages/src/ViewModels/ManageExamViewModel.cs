/*
 * Backs an exam management page. SetCurrentExam copies an ExamData's fields into bindable
 * properties. LoadInitialData then starts three Requester calls, and their Update overloads
 * replace those values with exam detail, the examinee photo and exam history. The lock status is a
 * flag set, and LockedStatusChanged turns its bits into the enabled state and icon of each
 * workflow step before forwarding it to ManageExamPage. The properties raise no change
 * notification themselves, so each method calls OnPropertyChanged by hand after writing.
 * SetCurrentExam must run before LoadInitialData, which reads CurrentExam's keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using TORSARIA;
using static TORSARIA.Tests;
using HQApp;
using Microsoft.Maui.Controls;

namespace HQ.ViewModels
{

    public class ManageExamViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ExamData CurrentExam { get; set; }

        /// <summary>
        /// Optional; when it is null, LockedStatusChanged and the UnderConstruction command skip
        /// their calls to the page.
        /// </summary>
        public ManageExamPage ManageExamPage { get; set; }

        public ICommand UnderConstruction { get; private set; }

        public ICommand CheckInCmd { get; private set; }

        public ICommand HistoryCmd { get; private set; }

        public ICommand PreTestCmd { get; private set; }

        public ICommand RunExamCmd { get; private set; }

        public ICommand PostTestCmd { get; private set; }

        public ICommand FinalizeCmd { get; private set; }

        public ExamHistoryResult HistoryData { get; private set; } = null;

        public GetPersonPhotoResult ExamineeData { get; set; } = null;

        public ExamDetailResult ExamDetail { get; set; } = null;

        public PrimaryKey ExamineeKey { get; set; } = null;

        public string ExamineeName { get; set; } = null;

        /// <summary>
        /// Flag set of ELockStatus bits, stored without notification; dependent UI is refreshed
        /// through LockedStatusChanged.
        /// </summary>
        public ELockStatus Locked { get; set; }

        public PrimaryKey ExaminerKey { get; set; } = null;

        public string ExaminerName { get; set; } = null;

        public string ClientName { get; set; } = null;

        public string TestTypeName { get; set; } = null;

        public string ScheduledDate { get; set; } = null;

        public PrimaryKey LocationKey { get; set; } = null;

        public string LocationName { get; set; } = null;

        public string Comments { get; set; } = null;

        public bool IsLoadingHistory { get; set; }

        /// <summary>
        /// Set only by the history callback, and read by HistoryCmd's can-execute test.
        /// </summary>
        public bool HasHistory { get; set; } = false;

        public Microsoft.Maui.Graphics.Color HistoryBtnColor { get; set; } = Microsoft.Maui.Graphics.Colors.White;

        public ImageSource HistoryImage { get; set; }

        public bool IsLoadingPhoto { get; set; } = false;

        public ImageSource ExamineePhoto { get; set; }

        public PrimaryKey PaymentKey { get; set; }

        public ImageSource CheckInImage { get; set; } = ImageSource.FromFile("login.png");

        public ImageSource PreTestImage { get; set; } = ImageSource.FromFile("login.png");

        public ImageSource RunExamImage { get; set; } = ImageSource.FromFile("login.png");

        public ImageSource PostTestImage { get; set; } = ImageSource.FromFile("login.png");

        public ImageSource FinalizeImage { get; set; } = ImageSource.FromFile("login.png");

        /// <summary>
        /// The five Can* flags are recomputed together in LockedStatusChanged and read by the
        /// matching command's can-execute test.
        /// </summary>
        public bool CanCheckIn { get; set; }

        public bool CanPreTest { get; set; }

        public bool CanRunExam { get; set; }

        public bool CanPostTest { get; set; }

        public bool CanFinalize { get; set; }

        /// <summary>Constructor</summary>
        public ManageExamViewModel()
        {
            // The commands must exist before LockedStatusChanged runs, because it casts each one
            // to Command and calls ChangeCanExecute on it.
            SetupCommands();
        }

        /// <summary>
        /// Only ScheduledDate raises a change event here; the other copied properties are assigned
        /// silently.
        /// </summary>
        public void SetCurrentExam(ExamData inExam)
        {
            CurrentExam   = inExam;
            Locked        = inExam.Locked;
            ExamineeKey   = inExam.EmployeeKey;
            ExamineeName  = inExam.Examinee;
            ExaminerName  = inExam.ExaminerName;
            ExaminerKey   = inExam.ExaminerKey;
            TestTypeName  = inExam.TestTypeName;
            LocationKey   = inExam.LocationKey;
            LocationName  = inExam.LocationName;
            Comments      = inExam.OfficeNotes;
            PaymentKey    = inExam.PaymentKey;

            // When ScheduleDateTime is null, ScheduledDate keeps whatever it held, but the
            // notification below still fires.
            if (inExam.ScheduleDateTime.HasValue)
            {
                // Uses the current culture's short date and short time formats, joined by one
                // space.
                this.ScheduledDate = inExam.ScheduleDateTime.Value.ToShortDateString() + " " + inExam.ScheduleDateTime.Value.ToShortTimeString();
            }

            this.OnPropertyChanged(nameof(ScheduledDate));

            // Derives the step buttons and icons from the exam's lock bits.
            this.LockedStatusChanged(inExam.Locked);
        }

        /// <summary>
        /// Each step is enabled once the bit of the step before it is set, and its icon switches to
        /// confirm.png once its own bit is set; Check In is the exception and is enabled only while
        /// eCheckedIn is clear. Example: eCheckedIn | ePretestComplete gives CanCheckIn false,
        /// CanPreTest and CanRunExam true, CanPostTest and CanFinalize false, and confirm icons on
        /// Check In and Pre Test. CanPreTest tests only eCheckedIn, so it stays true after the
        /// pretest bit is set.
        /// </summary>
        public void LockedStatusChanged(ELockStatus inLocked)
        {
            // Check In button enabled status
            this.CanCheckIn = (inLocked & ELockStatus.eCheckedIn) == 0;
            // The notification updates bindings to the flag, and the ChangeCanExecute that follows
            // makes the command re-read it; the same pair repeats for every step.
            OnPropertyChanged(nameof(CanCheckIn));
            (CheckInCmd as Command).ChangeCanExecute();

            // Pre Test button enabled status
            this.CanPreTest = (inLocked & ELockStatus.eCheckedIn) != 0;
            OnPropertyChanged(nameof(CanPreTest));
            (PreTestCmd as Command).ChangeCanExecute();

            // Run Exam button enabled status
            this.CanRunExam = (inLocked & ELockStatus.ePretestComplete) != 0;
            OnPropertyChanged(nameof(CanRunExam));
            (RunExamCmd as Command).ChangeCanExecute();

            // Post Test button enabled status
            this.CanPostTest = (inLocked & ELockStatus.eExamComplete) != 0;
            OnPropertyChanged(nameof(CanPostTest));
            (PostTestCmd as Command).ChangeCanExecute();

            // Finalize Test button enabled status
            this.CanFinalize = (inLocked & ELockStatus.ePostTestComplete) != 0;
            OnPropertyChanged(nameof(CanFinalize));
            (FinalizeCmd as Command).ChangeCanExecute();

            this.CheckInImage = (inLocked & ELockStatus.eCheckedIn) != 0 ? ImageSource.FromFile("confirm.png") : ImageSource.FromFile("login.png");
            OnPropertyChanged(nameof(CheckInImage));

            this.PreTestImage = (inLocked & ELockStatus.ePretestComplete) != 0 ? ImageSource.FromFile("confirm.png") : ImageSource.FromFile("login.png");
            OnPropertyChanged(nameof(PreTestImage));

            this.RunExamImage = (inLocked & ELockStatus.eExamComplete) != 0 ? ImageSource.FromFile("confirm.png") : ImageSource.FromFile("login.png");
            OnPropertyChanged(nameof(RunExamImage));

            this.PostTestImage = (inLocked & ELockStatus.ePostTestComplete) != 0 ? ImageSource.FromFile("confirm.png") : ImageSource.FromFile("login.png");
            OnPropertyChanged(nameof(PostTestImage));

            this.FinalizeImage = (inLocked & ELockStatus.eComplete) != 0 ? ImageSource.FromFile("confirm.png") : ImageSource.FromFile("login.png");
            OnPropertyChanged(nameof(FinalizeImage));

            // The page receives the raw flags only after every derived property has been updated.
            this.ManageExamPage?.UpdateUI(inLocked);
        }

        private void SetupCommands()
        {
            UnderConstruction = new Command(() =>
            {
                this.ManageExamPage?.DisplayAlert("Under Construction", "This feature is not available at this time.", "OK");
            },
            () =>
            {
                return (true);
            });

            // Check in button for the page
            CheckInCmd = new Command(async () =>
            {
                // This instance is passed as a navigation parameter under the key
                // ManageExamViewModel, so the target page can work on the same view model.
                var tempDic = new Dictionary<string, object>();
                tempDic.Add("ManageExamViewModel", this);
                await Shell.Current.GoToAsync($"CheckInPage", tempDic);
            },
            () =>
            {
                return (CanCheckIn);
            }
            );

            HistoryCmd = new Command(async () =>
            {
                var tempDic = new Dictionary<string, object>();
                tempDic.Add("ManageExamViewModel", this);
                await Shell.Current.GoToAsync($"HistoryPage", tempDic);
            },
            () =>
            {
                // Stays false until the history request returns at least one exam.
                return (HasHistory);
            }
            );

            PreTestCmd = new Command(async () =>
            {
                // The triple-slash prefix makes this an absolute Shell route, and no parameters go
                // with it.
                await Shell.Current.GoToAsync($"///examPreTest");
            },
            () =>
            {
                return (CanPreTest);
            }
            );

            RunExamCmd = new Command(async () =>
            {
                await Shell.Current.GoToAsync($"///examRun");
            },
            () =>
            {
                return (CanRunExam);
            }
            );

            PostTestCmd = new Command(async () =>
            {
                await Shell.Current.GoToAsync($"///examPostTest");
            },
            () =>
            {
                return (CanPostTest);
            }
            );

            FinalizeCmd = new Command(async () =>
            {
                await Shell.Current.GoToAsync($"///examFinalize");
            },
            () =>
            {
                return (CanFinalize);
            }
            );
        }

        /// <summary>
        /// Starts three independent requests, and each is routed back to the Update overload that
        /// matches its request type. Photo and history also pass an Error overload that clears
        /// their loading flag, while the detail request passes none. Throws if CurrentExam is still
        /// null.
        /// </summary>
        public void LoadInitialData()
        {
            ExamDetail request = new ExamDetail(this.CurrentExam.TestSeriesKey);
            Requester.StartRequest<ExamDetail>(request, this.Update);

            // The loading flag is set before its request starts, so a callback that clears it is
            // not overwritten afterwards.
            this.IsLoadingPhoto = true;
            OnPropertyChanged(nameof(IsLoadingPhoto));

            GetPersonPhoto tempPhoto = new GetPersonPhoto() { PersonKey = CurrentExam.EmployeeKey };
            Requester.StartRequest<GetPersonPhoto>(tempPhoto, this.Update, this.Error);

            this.IsLoadingHistory = true;
            OnPropertyChanged(nameof(IsLoadingHistory));

            ExamHistory tempHistory = new ExamHistory(this.CurrentExam.EmployeeKey, this.CurrentExam.TestSeriesKey);
            Requester.StartRequest<ExamHistory>(tempHistory, this.Update, this.Error);
        }

        /// <summary>
        /// Only clears the spinner; ExamineePhoto keeps its previous value.
        /// </summary>
        void Error(GetPersonPhoto inRequest)
        {
            this.IsLoadingPhoto = false;
            OnPropertyChanged(nameof(IsLoadingPhoto));
        }

        /// <summary>
        /// HasHistory is left as it was, so on a first-load failure the history command stays
        /// disabled.
        /// </summary>
        void Error(ExamHistory inRequest)
        {
            this.IsLoadingHistory = false;
            OnPropertyChanged(nameof(IsLoadingHistory));
        }

        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = "")
            => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        /// <summary>
        /// Overwrites the values set by SetCurrentExam with the server's detail; LocationKey,
        /// LocationName and PaymentKey change without notification.
        /// </summary>
        void Update(ExamDetail inRequest)
        {
            ExamDetailResult examDetail = inRequest.Result;

            // Stored without notification; the LockedStatusChanged call at the end refreshes
            // everything derived from it.
            this.Locked = examDetail.Locked;

            // Joins first and last name with one space.
            this.ExamineeName = examDetail.ExamineeFName + " " + examDetail.ExamineeLName;
            OnPropertyChanged(nameof(ExamineeName));

            this.ExaminerName = examDetail.ExaminerName;
            OnPropertyChanged(nameof(ExaminerName));

            this.ClientName = examDetail.ClientName;
            OnPropertyChanged(nameof(ClientName));

            this.TestTypeName = examDetail.TestTypeName;
            OnPropertyChanged(nameof(TestTypeName));

            this.LocationKey = examDetail.LocationKey;
            this.LocationName = examDetail.LocationName;

            this.PaymentKey = examDetail.PaymentKey;

            this.Comments = examDetail.Comments;
            OnPropertyChanged(nameof(Comments));

            if (examDetail.ScheduledDate.HasValue)
            {
                this.ScheduledDate = examDetail.ScheduledDate.Value.ToShortDateString() + " " + examDetail.ScheduledDate.Value.ToShortTimeString();
            }

            OnPropertyChanged(nameof(ScheduledDate));

            LockedStatusChanged(examDetail.Locked);
        }

        void Update(GetPersonPhoto inRequest)
        {
            // The flag is cleared before the null check, so the spinner stops even when the person
            // has no photo.
            this.IsLoadingPhoto = false;
            OnPropertyChanged(nameof(IsLoadingPhoto));

            this.ExamineeData = inRequest.Result;

            if (inRequest.Result.Photo == null)
            {
                return;
            }

            // The factory builds a fresh MemoryStream over the same byte array each time the image
            // source invokes it.
            this.ExamineePhoto = ImageSource.FromStream(() => new System.IO.MemoryStream(inRequest.Result.Photo));
            OnPropertyChanged(nameof(ExamineePhoto));
        }

        void Update(ExamHistory inRequest)
        {
            this.IsLoadingHistory = false;
            OnPropertyChanged(nameof(IsLoadingHistory));

            this.HistoryData = inRequest.Result;
            // Any non-empty HistoricalExams list enables the History button through the
            // ChangeCanExecute below.
            this.HasHistory  = inRequest.Result.HistoricalExams.Count > 0;
            OnPropertyChanged(nameof(HasHistory));

            (HistoryCmd as Command).ChangeCanExecute();

            // Color and image change only when history exists; nothing here resets them when the
            // list is empty.
            if (HasHistory)
            {
                this.HistoryBtnColor = Microsoft.Maui.Graphics.Colors.LightBlue;
                this.HistoryImage    = ImageSource.FromFile("login.png");
                OnPropertyChanged(nameof(HistoryBtnColor));
                OnPropertyChanged(nameof(HistoryImage));
            }
        }
    }
}
