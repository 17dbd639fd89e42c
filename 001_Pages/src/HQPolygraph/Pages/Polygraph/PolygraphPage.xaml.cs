using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using HQ.ViewModels;
using System.Text.Json; // Required for JsonSerializerOptions for deserialization in WebSocket
using TORSARIA;
using HQApp;
using IAC;

namespace HQ
{
    public partial class PolygraphPage : ContentPage, IQueryAttributable
    {
        public int GameId {
            get => _gameId;
            set{
                if(_gameId != value){
                    System.Diagnostics.Debug.WriteLine($"[PolygraphPage.GameId Set] Current: {_gameId}, New: {value}");
                    _gameId = value;
                }
            }
        }
        private int _gameId;
        public bool ForceRefresh {
            get => _forceRefresh;
            set{
                if(_forceRefresh != value){
                    System.Diagnostics.Debug.WriteLine($"[PolygraphPage.ForceRefresh Set] Param ForceRefresh: {value}");
                    _forceRefresh = value;
                }
            }
        }
        private bool _forceRefresh;
        private string FromPage = "";
        public string CurrentUsername { get; private set; }
        

        // ObservableCollection for examiner stats to enable data binding changes in the UI.
        public ObservableCollection<ExaminerStatsModel> ExaminerStats { get; } = new ObservableCollection<ExaminerStatsModel>();
        public ObservableCollection<GamePlayerForFlutter> PlayersForGame { get; } = new ObservableCollection<GamePlayerForFlutter>();
        public ObservableCollection<PlayerAssignmentSelection> FilteredPlayersForAssignment { get; private set; } = new ObservableCollection<PlayerAssignmentSelection>();

        // Examiner's total counts - Initialized to 0.
       
        public int TotalReady { get; set; } = 0;
        public int TotalInProgress { get; set; } = 0;
        public int TotalCompleted { get; set; } = 0;
     
        public string _playerSearchText = string.Empty;
        public string PlayerSearchText
        {
            get => _playerSearchText;
            set
            {
                if (SetProperty(ref _playerSearchText, value)){
                    FilterPlayers(); // Call FilterPlayers when text changes
                }
            }
        }
        public int SelectedCirclePolygraphId { get; set; } = 0;

        private int? _editPolygraphTestId;
        public int? EditPolygraphTestId
        {
            get => _editPolygraphTestId;
            set => SetProperty(ref _editPolygraphTestId, value);
        }
        // Indicates whether the page is currently performing a WebSocket connection or attempt.
        public bool isWebSocketingOrConnecting { get; set; } = false;
        public bool IsBusy { get; set; } = false;
        public bool isIndividualMode { get; set; } = false;
    
        public bool isCircleMode { get; set; } = false;


        public PolygraphPage()
        {
            System.Diagnostics.Debug.WriteLine($"[PolygraphPage Ctor ENTRY] Thread ID: {Thread.CurrentThread.ManagedThreadId}");
            InitializeComponent();
            System.Diagnostics.Debug.WriteLine($"[PolygraphPage Ctor] After InitializeComponent. XAML BindingContext is: {BindingContext?.GetType().Name ?? "null"}");

            System.Diagnostics.Debug.WriteLine($"[PolygraphPage Ctor] Examiner BindingContext set. Stats count: {ExaminerStats.Count}");

            hqSocket.OnHqMessage += HandleWebSocketMessage;
        }

        public async Task PostPlayerData()
        {
            System.Diagnostics.Debug.WriteLine($"[PlayerPage.PostPlayerData] Posting data (select or select_circle) for event_id: {GameId}");
            int currentUserNumber = int.TryParse(LoginData.userNumber, out int un) ? un : 0;
            try
            {
                string selectResponse;

                if (isCircleMode)
                {
                    System.Diagnostics.Debug.WriteLine("[PlayerPage.PostPlayerData] Mode: Circle Polygraph");
                    selectResponse = await ApiLib.SelectPolisCircle(
                                                torsaria_user_id: currentUserNumber,
                                                event_id: GameId,
                                                torsaria_user_name: CurrentUsername,
                                                torsaria_circle_polygraph_id: SelectedCirclePolygraphId
                                            );
                }
                else // Default is individual mode
                {
                    System.Diagnostics.Debug.WriteLine("[PlayerPage.PostPlayerData] Mode: Individual Examiner Polygraph");
                    selectResponse = await ApiLib.SelectPolis(
                                                torsaria_user_id: currentUserNumber,
                                                event_id: GameId,
                                                torsaria_user_name: CurrentUsername,
                                                is_single_user_mode: isIndividualMode,
                                                single_user_id: LoginData.userNumber,
                                                single_user_name: CurrentUsername,
                                                torsaria_circle_polygraph_id: 0,
                                                polygraph_test_id: EditPolygraphTestId ?? 0
                                            );
                }

                // Process response
                if (selectResponse == "select successed" || selectResponse == "select_circle successed") // API might return specific success messages
                {
                    await DisplayAlert("Info", $"Polygraph data processed successfully by event: {GameId}", "OK");
                }
                else
                {
                    await DisplayAlert("Error", "Failed to process polygraph data. See debug output for details.\n\n" + selectResponse, "OK");
                }

            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }

        }


        protected override async void OnNavigatedTo(NavigatedToEventArgs args)
        {
            base.OnNavigatedTo(args);
            HQ.ShellPage.Instance?.RequestToolbarUpdate(); // Toolbar update
            System.Diagnostics.Debug.WriteLine($"[PolygraphPage.OnNavigatedTo] Initial LoginData.connected: {LoginData.connected}.");
            if (!LoginData.connected) {
                System.Diagnostics.Debug.WriteLine($"[PolygraphPage.OnNavigatedTo] Not connected. Aborting."); return;
            }

            CurrentUsername = LoginData.userName; 

            ShellPage.HideFlutterLoader();
            ResetAllPlayerStats(); // Reset stats at start
            
            System.Diagnostics.Debug.WriteLine($"[PolygraphPage.OnNavigatedTo] Fetching player data...");
            StartPlayerInfo();
           
        }
        protected override void OnNavigatedFrom(NavigatedFromEventArgs args)
        {
          
            base.OnNavigatedFrom(args);
            isPolygraphStarted = false;
            isWebSocketingOrConnecting = false; // Ensure this is reset on navigation away
            System.Diagnostics.Debug.WriteLine("[PolygraphPage.OnNavigatedFrom] Player polling timer stopped.");
        }
      public async Task GetPlayersForGameAPIAsync(int gameId)
    {

        PlayersForGame.Clear();
        System.Diagnostics.Debug.WriteLine($"[HQPage.GetPlayersForGameAPIAsync] PlayersForGame cleared. Current count: {PlayersForGame.Count}");
        int currentUserNumber = int.TryParse(LoginData.userNumber, out int un) ? un : 0;
        if (currentUserNumber == 0) {
             System.Diagnostics.Debug.WriteLine("[HQPage.GetPlayersForGameAPIAsync] Error: UserNumber is missing or invalid.");
             return; // Abort if user identification is missing
        }

        try
        {
            List<GamePlayerForFlutter> fetchedPlayers = await ApiLib.GetPlayersForGameAsync(currentUserNumber, gameId);
            System.Diagnostics.Debug.WriteLine($"[HQPage.GetPlayersForGameAPIAsync] API returned {fetchedPlayers?.Count ?? 0} total players for GameId {gameId}.");
            foreach (var player in fetchedPlayers) {
                PlayersForGame.Insert(0, player); // This will trigger PropertyChanged for remaining dependent on Count
              
            }
         
             FilterPlayers();
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine($"[HQPage.GetPlayersForGameAPIAsync] EXCEPTION: {ex.ToString()}");
      
            await DisplayAlert("Error, Email address is not correct.", ex.Message, "OK");
        }
    }

    private void FilterPlayers()
    {
        System.Diagnostics.Debug.WriteLine($"[VotePage.FilterPlayers] Filtering players with: '{PlayerSearchText}'");
        FilteredPlayersForAssignment.Clear();
        var sourcePlayers = PlayersForGame;

        if (sourcePlayers != null)
        {
            var filtered = string.IsNullOrEmpty(PlayerSearchText)
                ? sourcePlayers
                : sourcePlayers.Where(p => p.PlayerName?.ToLowerInvariant().Contains(PlayerSearchText.Trim().ToLowerInvariant()) == true);
            
            foreach (var player in filtered) FilteredPlayersForAssignment.Add(player);
        }
        System.Diagnostics.Debug.WriteLine($"[VotePage.FilterPlayers] Players populated. Count: {FilteredPlayersForAssignment.Count}");
    }


    public async Task StartPlayerInfo()
    {
        System.Diagnostics.Debug.WriteLine($"[PolygraphPage.StartPlayerPolling] Starting for GameId: {GameId}, ForceRefresh: {ForceRefresh},IsRefreshing: {IsRefreshing}, PlayersForGame count: {PlayersForGame.Count}");
        await GetPlayersForGameAPIAsync(GameId);
        PlayerCount = PlayersForGame.Count();

        await PostPlayerData();
        IsRefreshing = false;
    }
    public int GetColor(int nVote)
    {
        int nColor = 0;
        if (nVote == 1)
        {
            nColor = 1;
        }
        else if (nVote == 2)
        {
            nColor = 2;
        }
        else if (nVote == 3)
        {
            nColor = 3;
        }
        else if (nVote == 4)
        {
            nColor = 4;
        }
        else if (nVote == 0)
        {
            nColor = 0;
        }
        else
        {
            nColor = 0;
        }

        return nColor;
    }
public async Task SetCirclePolygraphId()
        {
       
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(15)); // Timeout
            try
            {
               
                if (LoginData.id <= 0) { await DisplayAlert("Error", "Login ID is missing.", "OK"); return; }
                int playerId = 0;

                // Assuming LoginData.game contains the specific game data including user_name and player_lists
                if (LoginData.game is GameData loggedInGameData && 
                    loggedInGameData.user_name.ToLowerInvariant() == LoginData.userName.ToLowerInvariant()) // Check if game data is for the current user
                {
                    playerId = loggedInGameData.event_id;
                }
                
                string response = await ApiLib.SelectCirclePolis(LoginData.userNumber.ToInt(), playerId);
                if (response == "select circle successed")
                {
                   
                    if (LoginData.game is GameData circleGameData && 
                        circleGameData.user_name.ToLowerInvariant() == LoginData.userName.ToLowerInvariant())
                        {
                            Preferences.Set("circle_polygraph_id", circleGameData.circle_polygraph_id);     
                        }
                 
                  
                   
                }
                
             
                return;
            }
            catch (Exception ex) { await DisplayAlert("Error", $"Error: {ex.ToString()}", "OK"); return; }
        }
        private void HandleWebSocketMessage(object? s, HqMessage m)
        {
            // Filter for GAME_STATUS messages.
            if (m.Type != "GAME_STATUS") return;

            try
            {
                var game = JsonSerializer.Deserialize<GameData>(m.Payload!,
                                                                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"[VotePage.HandleWebSocketMessage] EXCEPTION: {ex}");
            }
        }

        private void ResetAllPlayerStats()
        {
            System.Diagnostics.Debug.WriteLine("[PolygraphPage.ResetAllPlayerStats] Resetting LoginData.ready, inProgress, completed, and ExaminerStats.");
            PlayerCount = 0;
            LoginData.ready = 0; LoginData.inProgress = 0; LoginData.completed = 0;

            ExaminerStats.Clear();

            ReadyCount = 0;
            InProgressCount = 0;
            CompletedCount = 0;
        }
        public async Task<bool> PostPlayerData1()
        {
            string json = "{";
            json += "\"action\":\"select\",";

            json += "\"users\":\"" + LoginData.name + "\"";

            json += "}";

            string response = await hqSocket.PostMsg(json);
            System.Diagnostics.Debug.WriteLine("Player_Response=" + response);
            if (response == "select successed")
            {
                return true;
            }
            else
            {
                await DisplayAlert("Error", "" + response + ".", "OK");

                return false;
            }
        }
    private bool SetProperty<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
    {
        if (Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }
    public new event PropertyChangedEventHandler? PropertyChanged;
    protected new void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
    {
        if (Dispatcher.IsDispatchRequired)
        {
            Dispatcher.Dispatch(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)));
        }
        else
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
}
