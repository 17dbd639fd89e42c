using CommunityToolkit.Maui.Core;
using HQ.Modals;
using HQ.ViewModels;
using HQApp.Service;

namespace HQ;

public partial class PolygraphPage : ContentPage, IQueryAttributable
{
    private int _patientId;
    private string _patientFullName;
    private string _patientLocation;
    private string _patientStartDate;
    private bool _shouldRefreshOnAppear = false; // Flag to control initial refresh

    /// <summary>
    /// Constructor of the PolygraphPage class.
    /// This page displays polygraph information for the patient.
    /// </summary>
    public PolygraphPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Receives query parameters from the navigation service.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Parameter for task type
        if (query.TryGetValue("taskType", out var taskTypeParam) && taskTypeParam is TaskType taskType)
        {
            _taskType = taskType;
        }

        // Parameter for patient id
        if (query.TryGetValue("patientId", out var patientIdparam) && patientIdparam is int patientId)
        {
            _patientId = patientId;
        }

        // Parameter for patient full name
        if (query.TryGetValue("patientFullName", out var patientFullNameparam) && patientFullNameparam is string patientFullName)
        {
            _patientFullName = patientFullName;
        }

        // Parameter for patient location
        if (query.TryGetValue("patientLocation", out var patientLocationparam) && patientLocationparam is string patientLocation)
        {
            _patientLocation = patientLocation;
        }

        // Parameter for patient start date
        if (query.TryGetValue("patientStartDate", out var patientStartDateparam) && patientStartDateparam is string patientStartDate)
        {
            _patientStartDate = patientStartDate;
        }
    }

    /// <inheritdoc />
    /// <summary>
    /// Method of the ContentPage that is called automatically when the page appears.
    /// It makes most of the initializations of the page view.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();
        PolygraphAppearingAsync();
    }

    // --- UI Action Handlers ---

    private async void HandleRefreshClicked(object sender, EventArgs e)
    {
        if (Globals.IsConnected())
        {
            await RefreshPolygraphTaskList();
        }
    }

    private async void HandleInProgressMenuClicked(object sender, EventArgs e)
    {
        View = "TasksInProgress";
        MenuOptionsInProgress.IsVisible = true;
        MenuOptionsUploaded.IsVisible = false;
        MenuOptionsWaiting.IsVisible = false;

        await RefreshPolygraphTaskList();
    }

    private async void HandleUploadedMenuClicked(object sender, EventArgs e)
    {
        View = "TestsUploaded";
        MenuOptionsUploaded.IsVisible = true;
        MenuOptionsInProgress.IsVisible = false;
        MenuOptionsWaiting.IsVisible = false;

        await RefreshPolygraphTaskList();
    }

    private async void HandleWaitingMenuClicked(object sender, EventArgs e)
    {
        View = "TasksWaiting";
        MenuOptionsWaiting.IsVisible = true;
        MenuOptionsInProgress.IsVisible = false;
        MenuOptionsUploaded.IsVisible = false;

        await RefreshPolygraphTaskList();
    }

    private void HandleSearchClicked(object sender, EventArgs e)
    {
        if (Globals.IsConnected())
        {
            // hide patient data fields because the user is searching for another patient
            GridContainer1.IsVisible = false;

            PolygraphSearch.IsVisible = true;
            ((Frame)((Grid)this.Parent).Children[0]).IsVisible = true;
        }
    }

    private void HandleReadyToSyncClicked(object sender, EventArgs e)
    {
        if (Globals.IsConnected())
        {
            ReadyToSyncTests.IsVisible = true;
            ((Frame)((Grid)this.Parent).Children[0]).IsVisible = true;
        }
    }

    private void HandleNoShow(object sender, EventArgs e)
    {
        if (Globals.IsConnected())
        {
            // hide patient data fields
            GridContainer1.IsVisible = false;

            _poly.ClearFields();

            _poly.IsVisible = true;
            ((Frame)((Grid)this.Parent).Children[0]).IsVisible = true;
        }
    }
}
