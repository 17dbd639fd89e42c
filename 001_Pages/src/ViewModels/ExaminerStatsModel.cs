/*
 * Holds one examiner's row of exam counts and status text for binding; every setter goes through
 * SetProperty, which notifies only on a real change.
 */
using System.ComponentModel;

namespace HQ.ViewModels
{
public class ExaminerStatsModel : INotifyPropertyChanged
{
    private string? _examinerName;
    public string? ExaminerName { get => _examinerName; set => SetProperty(ref _examinerName, value); }

    private string? _status;
    public string? Status { get => _status; set => SetProperty(ref _status, value); }

    private int _ready;
    public int Ready { get => _ready; set => SetProperty(ref _ready, value); }

    private int _inProgress;
    public int InProgress { get => _inProgress; set => SetProperty(ref _inProgress, value); }

    private int _completed;
    public int Completed { get => _completed; set => SetProperty(ref _completed, value); }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Equals(object, object) handles nulls and boxed values. Setting Ready from 3 to 3 raises
    /// nothing and returns false, while 3 to 4 raises Ready and returns true.
    /// </summary>
    private bool SetProperty<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
    {
        if (Equals(field, value)) return false;
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        return true;
    }
}
}
