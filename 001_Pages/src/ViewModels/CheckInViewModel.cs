/*
 * Backs the check-in screen for one exam. SetData copies the exam's keys and names, then shows the
 * examinee photo, either from bytes already loaded or by requesting it. It also sends requests for
 * the check-in requirements and the location's examiner list. Each request goes through Requester
 * with a typed Update callback and the shared Error callback, and results reach bindings by
 * raising PropertyChanged by hand, because the auto-properties raise nothing. The release form
 * runs as a chain: EditDocument starts an edit, EditDocumentCheck polls every two seconds until it
 * is ready, and SaveDocument stores it; ReleaseFormEdit marks the current edit, and Cancel ends it
 * along with any ID scan.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using TORSARIA;
using static TORSARIA.Tests;
using HQApp;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;

namespace HQ.ViewModels
{

    public class CheckInViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set only by the ManageExamViewModel overload of SetData; it stays null after the
        /// ExamData overload, so Locked then only stores the value locally.
        /// </summary>
        private ManageExamViewModel ManageExamViewModel = null;

        /// <summary>
        /// Current scanner poller; StartIDScanning replaces it, and StopIDScanning cancels and
        /// clears it.
        /// </summary>
        private ScanPoller IDScanPoller = null;

        /// <summary>
        /// Document definition from the check-in requirements, passed as is to EditDocument by
        /// EditReleaseForm; it is null until GetCheckInReqs answers.
        /// </summary>
        private DocumentDef ReleaseForm = null;

        /// <summary>
        /// Non-null while a release-form edit is open; its RefCode is compared with each check
        /// answer, so an answer for a cancelled or replaced edit is dropped.
        /// </summary>
        private EditDocumentStarted ReleaseFormEdit = null;

        private ELockStatus locked;

        /// <summary>
        /// -1 means no examiner is selected.
        /// </summary>
        private int examinerIndex = -1;

        public PrimaryKey TestSeriesKey { get; set; } = null;

        public PrimaryKey ExamineeKey { get; set; } = null;

        public PrimaryKey ExaminerKey { get; set; } = null;

        public PrimaryKey PaymentKey { get; set; } = null;

        public string ExamineeName { get; set; } = null;

        public string TestTypeName { get; set; } = null;

        public string ClientName { get; set; } = null;

        public bool IsLoadingPhoto { get; set; } = false;

        public ImageSource ExamineePhoto { get; set; }

        public ImageSource IDImage { get; set; }

        public string PhotoFile { get; set; } = null;

        public string IDFile { get; set; } = null;

        public List<ExaminerListForCheckinResult.Examiner> Examiners { get; set; }

        /// <summary>
        /// Stores any index, but updates ExaminerKey only when the list is loaded and the index is
        /// in range; -1 or an out-of-range value keeps the previous key. It raises no change event
        /// itself.
        /// </summary>
        public int ExaminerIndex
        {
            get => this.examinerIndex;
            set
            {
                this.examinerIndex = value;
                if (this.Examiners != null && value >= 0 && value < this.Examiners.Count)
                {
                    this.ExaminerKey = this.Examiners[value].Key;
                }
            }
        }

        public bool ReqPayment { get; set; } = false;

        public bool ReqLicense { get; set; } = false;

        public string LicenseName { get; set; } = null;

        public string LicenseNum1 { get; set; } = null;

        public bool ReqReleaseForm { get; set; } = false;

        /// <summary>
        /// Starts as login.png and becomes confirm.png once the signed form has been saved.
        /// </summary>
        public ImageSource ReleaseFormImage { get; set; } = ImageSource.FromFile("login.png");

        public ICommand EditPayment { get; private set; }

        public ICommand EditReleaseForm { get; private set; }

        public string Errors { get; set; } = null;

        /// <summary>
        /// Derived from Errors, so AddError raises change events for both names.
        /// </summary>
        public bool HasErrors => !string.IsNullOrEmpty(this.Errors);

        /// <summary>
        /// Write-only: keeps the file path for later use and shows the image; the value must not be
        /// null, since its FullPath is read directly.
        /// </summary>
        public FileResult NewExamineePhoto
        {
            set
            {
                this.PhotoFile = value.FullPath;
                this.ExamineePhoto = ImageSource.FromFile(value.FullPath);
                OnPropertyChanged(nameof(ExamineePhoto));
            }
        }

        /// <summary>
        /// ScanComplete sets the same two members for a scanned ID, so either source replaces the
        /// other.
        /// </summary>
        public FileResult NewIDPhoto
        {
            set
            {
                this.IDFile = value.FullPath;
                this.IDImage = ImageSource.FromFile(value.FullPath);
                OnPropertyChanged(nameof(IDImage));
            }
        }

        /// <summary>
        /// Copies the value into the parent view model and notifies it so the exam page sees the
        /// change; raises no PropertyChanged of its own.
        /// </summary>
        public ELockStatus Locked
        {
            get => this.locked;
            set
            {
                this.locked = value;
                if (this.ManageExamViewModel != null)
                {
                    this.ManageExamViewModel.Locked = value;
                    this.ManageExamViewModel.LockedStatusChanged(value);
                }
            }
        }

        /// <summary>Constructor</summary>
        public CheckInViewModel()
        {
            SetupCommands();
        }

        /// <summary>
        /// Keys and names come from the open exam; if it already carries photo bytes they are shown
        /// directly and no photo request is sent.
        /// </summary>
        public void SetData(ManageExamViewModel inExam)
        {
            this.ManageExamViewModel = inExam;

            this.TestSeriesKey = inExam.CurrentExam.TestSeriesKey;
            this.ExamineeKey   = inExam.ExamineeKey;
            this.ExaminerKey   = inExam.ExaminerKey;
            this.PaymentKey    = inExam.PaymentKey;
            this.ExamineeName  = inExam.ExamineeName;
            this.TestTypeName  = inExam.TestTypeName;
            this.ClientName    = inExam.ClientName;
            OnPropertyChanged(nameof(ExamineeName));
            OnPropertyChanged(nameof(TestTypeName));
            OnPropertyChanged(nameof(ClientName));

            if (inExam.ExamineeData?.Photo != null)
            {
                byte[] photo = inExam.ExamineeData.Photo;
                // The lambda opens a new MemoryStream over the same array each time the image
                // source is read, so the image can load more than once.
                this.ExamineePhoto = ImageSource.FromStream(() => new System.IO.MemoryStream(photo));
                OnPropertyChanged(nameof(ExamineePhoto));
            }
            else
            {
                LoadPhoto();
            }

            LoadCheckInData(inExam.LocationKey);
        }

        /// <summary>
        /// List-row path: ManageExamViewModel stays unset, so Locked goes nowhere. The examinee key
        /// comes from EmployeeKey, and the photo is always requested.
        /// </summary>
        public void SetData(ExamData inExam)
        {
            this.TestSeriesKey = inExam.TestSeriesKey;
            this.ExamineeKey   = inExam.EmployeeKey;
            this.ExaminerKey   = inExam.ExaminerKey;
            this.PaymentKey    = inExam.PaymentKey;
            this.ExamineeName  = inExam.Examinee;
            this.TestTypeName  = inExam.TestTypeName;
            this.ClientName    = inExam.ClientName;
            OnPropertyChanged(nameof(ExamineeName));
            OnPropertyChanged(nameof(TestTypeName));
            OnPropertyChanged(nameof(ClientName));

            LoadPhoto();

            LoadCheckInData(inExam.LocationKey);
        }

        /// <summary>
        /// IsLoadingPhoto is set before the request and cleared in both Update(GetPersonPhoto) and
        /// Error, so a spinner bound to it stops whether the request succeeds or fails.
        /// </summary>
        private void LoadPhoto()
        {
            this.IsLoadingPhoto = true;
            OnPropertyChanged(nameof(IsLoadingPhoto));

            GetPersonPhoto tempPhoto = new GetPersonPhoto() { PersonKey = this.ExamineeKey };
            Requester.StartRequest<GetPersonPhoto>(tempPhoto, this.Update, this.Error);
        }

        /// <summary>
        /// Two independent requests whose answers may arrive in either order; each handler touches
        /// only its own properties, so the order does not matter.
        /// </summary>
        private void LoadCheckInData(PrimaryKey inLocationKey)
        {
            GetCheckInReqs tempReqs = new GetCheckInReqs(this.TestSeriesKey);
            Requester.StartRequest<GetCheckInReqs>(tempReqs, this.Update, this.Error);

            ExaminerListForCheckin tempExaminers = new ExaminerListForCheckin(this.TestSeriesKey, inLocationKey);
            Requester.StartRequest<ExaminerListForCheckin>(tempExaminers, this.Update, this.Error);
        }

        private void SetupCommands()
        {
            // Navigates to the Payment route with the three keys as navigation parameters, passing
            // whatever they currently hold, nulls included.
            EditPayment = new Command(async () =>
            {
                var tempDic = new Dictionary<string, object>();
                tempDic.Add("TestSeriesKey", this.TestSeriesKey);
                tempDic.Add("PersonKey", this.ExamineeKey);
                tempDic.Add("PaymentKey", this.PaymentKey);
                await Shell.Current.GoToAsync($"Payment", tempDic);
            });

            // A false return from StartRequest is reported as no support station; a started edit
            // comes back through Update(EditDocument).
            EditReleaseForm = new Command(() =>
            {
                EditDocument request = new EditDocument(this.ReleaseForm, this.ExamineeKey, this.TestSeriesKey);
                if (!Requester.StartRequest<EditDocument>(request, this.Update, this.Error))
                {
                    AddError("No support station is available for the release form.");
                }
            });
        }

        /// <summary>
        /// The previous poller reference is overwritten, not cancelled, so call StopIDScanning
        /// first if a scan may still be running.
        /// </summary>
        public async Task<bool> StartIDScanning()
        {
            this.IDScanPoller = new ScanPoller();
            return await this.IDScanPoller.WaitForScan(this.ScanComplete, this.ScanError);
        }

        public void StopIDScanning()
        {
            this.IDScanPoller?.CancelScan();
            this.IDScanPoller = null;
        }

        /// <summary>
        /// Stops any scan and, if a release-form edit is open, sends a cancel to the server named
        /// in the edit, with no callbacks and errors hidden. It then forgets the edit, so a late
        /// check answer is ignored.
        /// </summary>
        public void Cancel()
        {
            StopIDScanning();

            if (this.ReleaseFormEdit != null)
            {
                EditDocumentCancel request = new EditDocumentCancel(this.ReleaseFormEdit.DocKey, this.ReleaseFormEdit.RefCode) { Server = this.ReleaseFormEdit.Server };
                Requester.StartRequest<EditDocumentCancel>(request, null, null, showErrors: false);
                this.ReleaseFormEdit = null;
            }
        }

        /// <summary>
        /// A cancelled scan or one without data changes nothing. Otherwise the bytes go to the app
        /// cache, named by the poller's RefCode plus the scanned file's extension: RefCode R7 with
        /// file id.jpg gives R7.jpg, overwriting any earlier file of that name.
        /// </summary>
        void ScanComplete(GetScanResult inResult, ScanPoller inPoller)
        {
            if (inResult.Cancelled || inResult.FileData == null)
            {
                return;
            }

            string file = System.IO.Path.Combine(FileSystem.Current.CacheDirectory, inPoller.RefCode + System.IO.Path.GetExtension(inResult.FileName));
            System.IO.File.WriteAllBytes(file, inResult.FileData);

            this.IDFile = file;
            this.IDImage = ImageSource.FromFile(file);
            OnPropertyChanged(nameof(IDImage));
        }

        /// <summary>
        /// Adds a message only; the poller stays in IDScanPoller until StopIDScanning.
        /// </summary>
        void ScanError(ScanPoller inPoller)
        {
            AddError("The ID scan failed.");
        }

        /// <summary>
        /// Needs ReleaseFormEdit set; it is called right after Update(EditDocument) stores it, or
        /// after the retry confirms the same edit is still open.
        /// </summary>
        void CheckReleaseForm()
        {
            EditDocumentCheck request = new EditDocumentCheck(this.ReleaseFormEdit.DocKey, this.ReleaseFormEdit.RefCode) { Server = this.ReleaseFormEdit.Server };
            Requester.StartRequest<EditDocumentCheck>(request, this.Update, this.Error);
        }

        /// <summary>
        /// Appends on a new line: 'A failed.' followed by 'B failed.' gives the two messages on
        /// separate lines. Nothing in this class clears Errors.
        /// </summary>
        void AddError(string inError)
        {
            this.Errors = string.IsNullOrEmpty(this.Errors) ? inError : this.Errors + Environment.NewLine + inError;
            OnPropertyChanged(nameof(Errors));
            OnPropertyChanged(nameof(HasErrors));
        }

        /// <summary>
        /// Shared failure callback. A failed photo request ends the loading state, and a failed
        /// check drops the open edit, which stops polling. Every failure adds '&lt;APIUri&gt;
        /// failed.'
        /// </summary>
        void Error<T>(T inRequest) where T : APIRequestBase
        {
            if (inRequest is GetPersonPhoto)
            {
                this.IsLoadingPhoto = false;
                OnPropertyChanged(nameof(IsLoadingPhoto));
            }

            if (inRequest is EditDocumentCheck)
            {
                this.ReleaseFormEdit = null;
            }

            AddError($"{inRequest.APIUri} failed.");
        }

        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = "")
            => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        /// <summary>
        /// A result without a photo leaves ExamineePhoto as it was.
        /// </summary>
        void Update(GetPersonPhoto inRequest)
        {
            this.IsLoadingPhoto = false;
            OnPropertyChanged(nameof(IsLoadingPhoto));

            if (inRequest.Result.Photo == null)
            {
                return;
            }

            byte[] photo = inRequest.Result.Photo;
            this.ExamineePhoto = ImageSource.FromStream(() => new System.IO.MemoryStream(photo));
            OnPropertyChanged(nameof(ExamineePhoto));
        }

        /// <summary>
        /// Payment is required only for a positive fee, with null read as 0: a fee of 25.00 gives
        /// true, while 0 or null gives false. A license is required whenever a license name is
        /// given, and the release form is kept for EditReleaseForm.
        /// </summary>
        void Update(GetCheckInReqs inRequest)
        {
            GetCheckInReqsResult result = inRequest.Result;

            this.ReqPayment = (result.Fee ?? 0) > 0;
            OnPropertyChanged(nameof(ReqPayment));

            this.ReqLicense  = !string.IsNullOrEmpty(result.LicenseName);
            this.LicenseName = result.LicenseName;
            this.LicenseNum1 = result.LicNum1;
            OnPropertyChanged(nameof(ReqLicense));
            OnPropertyChanged(nameof(LicenseName));
            OnPropertyChanged(nameof(LicenseNum1));

            this.ReleaseForm    = result.ReleaseForm;
            this.ReqReleaseForm = result.ReleaseForm != null;
            OnPropertyChanged(nameof(ReqReleaseForm));
        }

        /// <summary>
        /// Selects the examiner whose key equals the current ExaminerKey. FindIndex gives -1 when
        /// none matches, and the setter then leaves ExaminerKey unchanged.
        /// </summary>
        void Update(ExaminerListForCheckin inRequest)
        {
            this.Examiners = inRequest.Result.Examiners;
            OnPropertyChanged(nameof(Examiners));

            this.ExaminerIndex = this.Examiners == null ? -1 : this.Examiners.FindIndex(e => e.Key == this.ExaminerKey);
            OnPropertyChanged(nameof(ExaminerIndex));
        }

        /// <summary>
        /// Stores the started edit and begins polling at once.
        /// </summary>
        void Update(EditDocument inRequest)
        {
            this.ReleaseFormEdit = inRequest.Result;
            CheckReleaseForm();
        }

        /// <summary>
        /// async void, so the two-second wait does not block the caller. An answer for an edit that
        /// is no longer current is dropped. When not ready, it waits 2000 ms and checks again only
        /// if the same edit is still open, so Cancel or a failed check ends the loop. When ready,
        /// it clears the edit and, unless the edit was cancelled or returned no document, sends the
        /// document to SaveDocument.
        /// </summary>
        async void Update(EditDocumentCheck inRequest)
        {
            if (this.ReleaseFormEdit == null || this.ReleaseFormEdit.RefCode != inRequest.RefCode)
            {
                return;
            }

            EditDocumentResult result = inRequest.Result;
            if (result.NotReady)
            {
                await Task.Delay(2000);
                if (this.ReleaseFormEdit != null && this.ReleaseFormEdit.RefCode == inRequest.RefCode)
                {
                    CheckReleaseForm();
                }
                return;
            }

            this.ReleaseFormEdit = null;
            if (result.Cancelled || result.DocumentDef == null)
            {
                return;
            }

            SaveDocument request = new SaveDocument(result.DocumentDef);
            Requester.StartRequest<SaveDocument>(request, this.Update, this.Error);
        }

        /// <summary>
        /// Any successful save switches the icon to confirm.png; ReqReleaseForm stays true.
        /// </summary>
        void Update(SaveDocument inRequest)
        {
            this.ReleaseFormImage = ImageSource.FromFile("confirm.png");
            OnPropertyChanged(nameof(ReleaseFormImage));
        }
    }
}
