/*
 * Navigation query parameters supply a ManageExamViewModel, which becomes the page's binding
 * context and whose historical exams fill the history list.
 */
using HQ.ViewModels;

namespace HQ;

public partial class HistoryPage : ContentPage, IQueryAttributable
{
	public HistoryPage()
	{
		InitializeComponent();
	}

	public void ApplyQueryAttributes(IDictionary<string, object> query)
	{
		if (query.ContainsKey("ManageExamViewModel"))
		{
			BindingContext = query["ManageExamViewModel"] as ManageExamViewModel;
			// If the value isn't a ManageExamViewModel or has no history data, the list gets a
			// null source.
			historyList.ItemsSource = (BindingContext as ManageExamViewModel)?.HistoryData?.HistoricalExams;
		}
	}
}
