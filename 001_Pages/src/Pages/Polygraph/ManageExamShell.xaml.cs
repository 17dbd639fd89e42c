/*
 * Sets up a shell for managing one exam: the view model created by the XAML receives the exam and
 * loads its data, then page routes are registered.
 */
using HQ.ViewModels;

namespace HQ;

public partial class ManageExamShell : Shell
{
    public ManageExamViewModel ManageExamData { get; set; }

    public ManageExamShell(ExamData inExam)
	{
        InitializeComponent();

        // This needs InitializeComponent to have set the binding context first; if the context
        // isn't this view model, the cast gives null.
        ManageExamData = BindingContext as ManageExamViewModel;
        ManageExamData.SetCurrentExam(inExam);
        ManageExamData.LoadInitialData();

        Routing.RegisterRoute("CheckInPage", typeof(CheckInPage));
        Routing.RegisterRoute("HistoryPage", typeof(HistoryPage));

        Routing.RegisterRoute("examManage", typeof(ManageExamPage));
    }
}
