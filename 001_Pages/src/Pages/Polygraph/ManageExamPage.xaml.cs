using System;
using System.Diagnostics.CodeAnalysis;

using Microsoft.Maui.Controls;

using HQ.ViewModels;

namespace HQ
{
    /// <summary>
    /// Manages the exam page flow, handling UI updates and user interactions.
    /// </summary>
    public partial class ManageExamPage : ContentPage
    {
        /// <summary>
        /// Gets or sets the ViewModel associated with this page.
        /// </summary>
        public ManageExamViewModel ManageExamData { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageExamPage"/> class.
        /// </summary>
        public ManageExamPage()
        {
            InitializeComponent();
            // Assumes the current shell is a ManageExamShell; any other shell makes the cast yield
            // null and throws here. The page shares the shell's view model rather than creating
            // its own.
            BindingContext = ManageExamData = (Shell.Current as ManageExamShell).ManageExamData;
            // Gives the view model a back-reference so it can call UpdateUI on this page.
            ManageExamData.ManageExamPage = this; 
        }

        /// <summary>
        /// Updates the UI based on the exam state.
        /// </summary>
        /// <param name="inLocked">The lock status indicating whether the exam is locked.</param>
        public void UpdateUI(TORSARIA.Tests.ELockStatus inLocked)
        {
            // Check-in takes priority, so every later step stays disabled until it is done.
            if(ManageExamData.CanCheckIn)
            { 
                VisualStateManager.GoToState(checkInBtn, "NextStep");
                VisualStateManager.GoToState(preTestBtn, "Disabled");
                VisualStateManager.GoToState(runExamBtn, "Disabled");
                VisualStateManager.GoToState(postTestBtn, "Disabled");
                VisualStateManager.GoToState(finalizeBtn, "Disabled");
            }
            else
            {
                VisualStateManager.GoToState(checkInBtn, "Disabled");
                // Each step shows NextStep while the following step is not yet available, and
                // Normal once it is.
                if (ManageExamData.CanPreTest)
                {
                    if (!ManageExamData.CanRunExam)
                    {
                        VisualStateManager.GoToState(preTestBtn, "NextStep");
                    }
                    else
                    {
                        VisualStateManager.GoToState(preTestBtn, "Normal");
                    }
                }
                if (ManageExamData.CanRunExam)
                {
                    if (!ManageExamData.CanPostTest)
                    {
                        VisualStateManager.GoToState(runExamBtn, "NextStep");
                    }
                    else
                    {
                        VisualStateManager.GoToState(runExamBtn, "Normal");
                    }
                }
                if (ManageExamData.CanPostTest)
                {
                    if (!ManageExamData.CanFinalize)
                    {
                        VisualStateManager.GoToState(postTestBtn, "NextStep");
                    }
                    else
                    {
                        VisualStateManager.GoToState(postTestBtn, "Normal");
                    }
                }
                if (ManageExamData.CanFinalize)
                {
                    // ELockStatus is tested as a bit set; finalize stays NextStep until the
                    // eComplete bit is set.
                    if ((inLocked & TORSARIA.Tests.ELockStatus.eComplete) == 0)
                    {
                        VisualStateManager.GoToState(finalizeBtn, "NextStep");
                    }
                    else
                    {
                        VisualStateManager.GoToState(finalizeBtn, "Normal");
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for exit button clicks, returning to the main application shell.
        /// </summary>
        private void ExitBtn_Clicked(object sender, EventArgs e)
        {
            // Swaps the first window's root page, leaving this shell entirely.
            Application.Current.Windows[0].Page = AppShell.gAppShell;
        }
    }
}
