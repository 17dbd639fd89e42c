/*
 * Drives an examinee check-in screen. Navigation query attributes load either a
 * ManageExamViewModel or ExamData, plus an optional payment key, into the page's CheckInViewModel.
 * Photo and ID buttons capture or pick images through MediaPicker and hand the files to that view
 * model. The check-in button builds a CheckIn request from the view-model keys and the image
 * bytes, then starts it through Requester. Its success callback stores the Locked result and
 * navigates back; its failure callback re-enables the controls and alerts.
 */
using HQ.ViewModels;
using TORSARIA;
using HQApp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Media;

namespace HQ;

public partial class CheckInPage : ContentPage, IQueryAttributable
{
    private CheckInViewModel CheckInViewModel;

	public CheckInPage()
	{
		InitializeComponent();
		examinerList.ItemDisplayBinding = new Binding("Name");
        // Read from the BindingContext after InitializeComponent, so every handler below depends
        // on the XAML having set a CheckInViewModel there.
        CheckInViewModel = BindingContext as CheckInViewModel;

    }

    private async void allowScanning_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
		if (e.Value)
		{
            bool ok = await CheckInViewModel.StartIDScanning();
            // Unchecking the box here raises CheckedChanged again with false, which runs
            // StopIDScanning through the else branch.
            if (!ok)
			{ 
				allowScanning.IsChecked = false;
			}
        }
        else
		{
			CheckInViewModel.StopIDScanning();
		}
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
		// A ManageExamViewModel takes precedence; ExamData is only looked at when that key is
		// absent, while PaymentKey is applied in either case.
		if (query.ContainsKey("ManageExamViewModel"))
		{
			ManageExamViewModel vm = query["ManageExamViewModel"] as ManageExamViewModel;
			if (vm != null)
			{
				CheckInViewModel.SetData(vm);
			}
		}
		else if (query.ContainsKey("ExamData"))
		{
			ExamData exam = query["ExamData"] as ExamData;
			if (exam != null)
			{
				CheckInViewModel.SetData(exam);
			}
		}
		if (query.ContainsKey("PaymentKey"))
		{
			PrimaryKey key = query["PaymentKey"] as PrimaryKey;
			if (CheckInViewModel != null)
			{
				CheckInViewModel.PaymentKey = key;
			}
		}
    }

    private async void cancelBtn_Clicked(object sender, EventArgs e)
    {
		CheckInViewModel.Cancel();
		await Shell.Current.GoToAsync("..");
    }

	private async void checkInBtn_Clicked(object sender, EventArgs e)
	{
		CheckInViewModel.Cancel();
		// The buttons stay disabled while the request runs so it cannot be submitted twice; only
		// FailCheckIn re-enables them, since success leaves the page.
		checkInBtn.IsEnabled = false;
		cancelBtn.IsEnabled = false;
		checkInProgress.IsRunning = true;
		checkInProgress.IsVisible = true;

		CheckIn request = new CheckIn(CheckInViewModel.TestSeriesKey);
		request.ExamineeKey = CheckInViewModel.ExamineeKey;
		request.ExaminerKey = CheckInViewModel.ExaminerKey;
		request.PaymentKey = CheckInViewModel.PaymentKey;
		if (!string.IsNullOrEmpty(CheckInViewModel.PhotoFile))
		{
			System.IO.FileInfo info = new System.IO.FileInfo(CheckInViewModel.PhotoFile);
			request.PhotoType = System.IO.Path.GetExtension(CheckInViewModel.PhotoFile);
			// The file length sizes the buffer and ReadExactlyAsync fills all of it, so a
			// 2048-byte file gives a 2048-byte Photo. PhotoType keeps the leading dot, as in
			// ".jpg".
			request.Photo = new byte[info.Length];
			// Stamped with the local time of submission, not the time the photo was taken.
			request.PhotoDate = System.DateTime.Now;
			using System.IO.FileStream stream = info.OpenRead();
			await stream.ReadExactlyAsync(request.Photo.AsMemory<byte>(0, (int)info.Length));
			stream.Close();
		}
		if (!string.IsNullOrEmpty(CheckInViewModel.IDFile))
		{
			System.IO.FileInfo info = new System.IO.FileInfo(CheckInViewModel.IDFile);
			request.ID = new byte[info.Length];
			using System.IO.FileStream stream = info.OpenRead();
			await stream.ReadExactlyAsync(request.ID.AsMemory<byte>(0, (int)info.Length));
			stream.Close();
		}
		// Requester is given this page's callbacks, and one of them updates the UI when the
		// request ends.
		Requester.StartRequest<CheckIn>(request, CompleteCheckIn, FailCheckIn);
	}

    private async void CompleteCheckIn(CheckIn inRequest)
    {
		CheckInViewModel.Locked = inRequest.Result.Locked;
		checkInProgress.IsRunning = false;
		checkInProgress.IsVisible = false;
		await Shell.Current.GoToAsync("..");
	}

	private async void FailCheckIn(CheckIn inRequest)
	{
        checkInBtn.IsEnabled = true;
        cancelBtn.IsEnabled = true;
        checkInProgress.IsRunning = false;
        checkInProgress.IsVisible = false;
		await DisplayAlert("Check-In Failed", "An error has occurred while performing the check-in.", "Cancel");
    }

	async Task<FileResult> TakePhoto(string inTitle)
	{
		// Only capture is checked for device support; SelectImage goes straight to the picker.
		if (!MediaPicker.Default.IsCaptureSupported)
		{
			await DisplayAlert(inTitle, "This device does not support image capture.", "Cancel");
			return null;
		}
		try
		{
			MediaPickerOptions options = new MediaPickerOptions();
			options.Title = inTitle;
			return await MediaPicker.Default.CapturePhotoAsync(options);
		}
		catch (Exception e)
		{
			await DisplayAlert(inTitle, "An error has occurred: " + e.Message, "OK");
			return null;
		}
	}

	async Task<FileResult> SelectImage(string inTitle)
	{
		try
		{
			MediaPickerOptions options = new MediaPickerOptions();
			options.Title = inTitle;
			return await MediaPicker.Default.PickPhotoAsync(options);
		}
		catch (Exception e)
		{
			await DisplayAlert(inTitle, "An error has occurred: " + e.Message, "OK");
			return null;
		}
	}

	private async void photoBtn_Clicked(object sender, EventArgs e)
    {
		FileResult photoFile = await TakePhoto("Take Examinee Photo");
		// A null result leaves the view model's current photo in place; error cases have already
		// shown an alert in TakePhoto.
		if (photoFile == null)
		{
			return;
		}
	    CheckInViewModel.NewExamineePhoto = photoFile;
    }

	private async void photoFileBtn_Clicked(object sender, EventArgs e)
	{
		FileResult photoFile = await SelectImage("Select Examinee Photo");
		if (photoFile == null)
		{
			return;
		}
		CheckInViewModel.NewExamineePhoto = photoFile;
	}

	private async void IDBtn_Clicked(object sender, EventArgs e)
	{
		FileResult photoFile = await TakePhoto("Take ID Photo");
		if (photoFile == null)
		{
			return;
		}
		// ID images go to NewIDPhoto, examinee images to NewExamineePhoto; the same two helpers
		// serve both.
		CheckInViewModel.NewIDPhoto = photoFile;
	}

	private async void IDFileBtn_Clicked(object sender, EventArgs e)
	{
		FileResult photoFile = await SelectImage("Select ID Image");
		if (photoFile == null)
		{
			return;
		}
		CheckInViewModel.NewIDPhoto = photoFile;
	}
}
