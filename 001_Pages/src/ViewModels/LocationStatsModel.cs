/*
 * One location's scheduled, ready, in-progress and completed counts for binding, each stored
 * through SetProperty.
 */
using System.ComponentModel;

namespace HQ.ViewModels
{
public class LocationStatsModel : INotifyPropertyChanged
{
    private string? _locationName;
    public string? LocationName { get => _locationName; set => SetProperty(ref _locationName, value); }

    private int _scheduled;
    public int Scheduled { get => _scheduled; set => SetProperty(ref _scheduled, value); }

    private int _ready;
    public int Ready { get => _ready; set => SetProperty(ref _ready, value); }

    private int _inProgress;
    public int InProgress { get => _inProgress; set => SetProperty(ref _inProgress, value); }

    private int _completed;
    public int Completed { get => _completed; set => SetProperty(ref _completed, value); }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// The property name comes from CallerMemberName. An unchanged value, such as Scheduled 5 set
    /// to 5, returns false with no event; a changed one raises that name once.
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
