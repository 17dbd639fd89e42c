/*
 * Queues HTTP POST requests and drives them to completion on one background thread, then reports
 * each outcome to per-request callbacks. StartRequest or StartRequestAsync resolve a target
 * server, DoRequest builds a typed RequestEntry by reflection and adds it to a shared list, and
 * Run moves every entry through its Process state machine until it is finalized or in error, then
 * drops it. Until Instantiate creates the instance and sets global, the static entry points return
 * false. An authentication cookie captured from one finished request is added to every later
 * client until LoggedOut clears it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using TORSARIA;

using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace HQApp
{
  /// <summary>
  ///   Handles HTTP requests
  /// </summary>
  public class Requester
  {
    /// <summary>
    /// Chooses the URL prefix that Instantiate passes to APIServerGroup.CreateDefaultGroups, e.g.
    /// eContact gives "/api/Contacts".
    /// </summary>
    public enum EUserType
    {
      eUser,
      eContact,
      ePerson
    }

    /// <summary>
    /// Single instance used by every static entry point; it stays null until the constructor runs,
    /// and StartRequest and StartRequestAsync return false while it is null.
    /// </summary>
    public static Requester global;

    /// <summary>
    ///   Instantiates the Requester and its request thread
    /// </summary>
    public static async Task Instantiate( EUserType inUserType,
                                          bool inDefaultUseMainThread = true,
                                          bool inDefaultWaitForProcessing = false )
    {
      // Stays "/" only for an EUserType value outside the three cases below.
      string lPrefix = "/";
      switch( inUserType )
      {
        case EUserType.eUser:
          lPrefix = "/api/Users";
          break;
        case EUserType.eContact:
          lPrefix = "/api/Contacts";
          break;
        case EUserType.ePerson:
          lPrefix = "/api/People";
          break;
      }
      // Server groups are created before the Requester because its constructor starts Run, which
      // health-checks Primary and Support straight away.
      await APIServerGroup.CreateDefaultGroups( lPrefix, APIServerGroup.LoadServers );
      APIServerGroup.Support.OnCurrentServerAsync = APIServer.SelectSupportServer;

      // The constructor already sets global and starts the thread; the initializer then sets both
      // defaults, so anything queued in between sees the property defaults.
      global = new Requester( inUserType )
      {
        DefaultMainThread = inDefaultUseMainThread,
        DefaultWaitForEventProcessing = inDefaultWaitForProcessing
      };
    }

    public static void LoggedOut()
    {
      RequestEntry.LoggedOut();
    }

    public static void CheckAllServerGroups()
    {
      CheckAllServers( APIServerGroup.Primary );
      CheckAllServers( APIServerGroup.Support );
    }

    /// <summary>
    /// Sends one HealthCheck per server, aimed at that server directly, with callbacks on the
    /// processing thread (UseMainThread false). Success and error both go to UpdateServer, so the
    /// outcome is judged only from the result that was attached.
    /// </summary>
    public static void CheckAllServers( APIServerGroup inGroup, Action ValidServerAction = null )
    {
      String lPlatform = Microsoft.Maui.Devices.DeviceInfo.Platform.ToString();
      String lIdiom = Microsoft.Maui.Devices.DeviceInfo.Idiom.ToString();
      foreach( APIServer server in inGroup.ToList() )
      {
        HealthCheck lRequest = new HealthCheck( "0", lPlatform, lIdiom );
        StartRequest( lRequest, inRequest => UpdateServer( inRequest, server, inGroup, ValidServerAction ),
                      inRequest => UpdateServer( inRequest, server, inGroup, ValidServerAction ),
                      null, false, server );
      }
    }

    /// <summary>
    /// A server counts as active only when a result exists and its Status is zero or negative; e.g.
    /// Status 1 or no result sets Active false. The group then re-picks its current server, and
    /// ValidServerAction runs for each server found active.
    /// </summary>
    private static void UpdateServer( HealthCheck inRequest, APIServer server, APIServerGroup inGroup, Action ValidServerAction )
    {
      HealthCheckResult lResult = inRequest.Result;
      server.Active = ( lResult != null && lResult.Status <= 0 );
      inGroup.UpdateCurrentServer();
      if( server.Active && ( ValidServerAction != null ) )
      {
        ValidServerAction();
      }
    }

    /// <summary>
    ///   States for requests
    /// </summary>
    private abstract class RequestEntry
    {
      /// <summary>
      /// Process advances ePending, eSent (POST issued), eReading (body being parsed),
      /// eReadComplete, eFinalized; an exception jumps to eError. Run removes an entry once it
      /// reaches eFinalized or eError.
      /// </summary>
      public enum EState
      {
        ePending,
        eSent,
        eReading,
        eReadComplete,
        eFinalized,
        eError

      }

      /// <summary>
      /// Static, so one captured auth cookie is shared by all entries; GetClientHandler seeds each
      /// new client with it.
      /// </summary>
      protected static System.Net.Cookie mAuthCookie;

      public EState State { get; set; }

      public System.Net.Http.HttpClient Client { get; protected set; }

      /// <summary>
      /// Handler of this entry's client, kept so GetAuthCookie can read the cookies the response
      /// set.
      /// </summary>
      private System.Net.Http.HttpClientHandler mHandler;


      public Task<System.Net.Http.HttpResponseMessage> WebTask { get; set; }

      public CancellationToken? Cancellation { get; set; }

      public TimeSpan? Timeout { get; set; }

      public bool ShowErrors { get; set; }

      public abstract void Start();

      /// <summary>
      ///   Internal processing for the request
      /// </summary>
      protected RequestEntry()
      {
      }

      /// <summary>
      /// Called repeatedly by Run; each call does at most one step, and the check steps return
      /// unchanged while their task is still running. An exception sets eError and still runs
      /// Complete, so the error callback fires and the client is disposed.
      /// </summary>
      public void Process()
      {
        try
        {
          switch( State )
          {
            case EState.ePending:
              Start();
              break;
            case EState.eSent:
              CheckResponse();
              break;
            case EState.eReading:
              CheckReading();
              break;
            case EState.eReadComplete:
              Complete();
              break;
            case EState.eFinalized:
              break;
          }
        }
        catch( Exception e )
        {
          State = EState.eError;
          TORSARIA.App.Logger.gLogger.Error( e, "Failure in Requester" );
          Complete();
        }
      }


      /// <summary>
      /// Captures the ".AspNetCore.Cookies" cookie only while none is held, so a new value is taken
      /// only after LoggedOut clears the old one. A new Cookie is built from name, value, path and
      /// domain; errors while reading the container are ignored.
      /// </summary>
      protected void GetAuthCookie()
      {
        if( ( mAuthCookie != null ) || ( mHandler?.CookieContainer == null ) )
        {
          return;
        }
        try
        {
          foreach( System.Net.Cookie cookie in mHandler.CookieContainer.GetAllCookies() )
          {
            if( cookie.Name == ".AspNetCore.Cookies" )
            {
              mAuthCookie = new System.Net.Cookie( cookie.Name, cookie.Value, cookie.Path, cookie.Domain );
              break;
            }
          }
        }
        catch
        {
        }
      }

      public static void LoggedOut()
      {
        mAuthCookie = null;
      }

      /// <summary>
      /// Each request gets a new handler and cookie container, seeded with the shared auth cookie
      /// when one exists. A certificate is accepted when it has no policy errors, or when its
      /// issuer is "CN=localhost" and the request URI is a loopback address.
      /// </summary>
      protected System.Net.Http.HttpClientHandler GetClientHandler()
      {
        System.Net.CookieContainer lContainer = new System.Net.CookieContainer();
        if( mAuthCookie != null )
        {
          lContainer.Add( mAuthCookie );
        }
        mHandler = new System.Net.Http.HttpClientHandler()
        {
          CookieContainer = lContainer,
          UseCookies = true
        };
        mHandler.ServerCertificateCustomValidationCallback = ( message, cert, chain, errors ) =>
        {
          // Trust localhost
          if( cert.Issuer.Equals( "CN=localhost" ) && ( message?.RequestUri?.IsLoopback ?? false ) )
          {
            return true;
          }
          return errors == System.Net.Security.SslPolicyErrors.None;
        };
        return mHandler;
      }


      /// <summary>
      /// An APIUri starting with '/' is appended after "/api"; any other goes after
      /// APIServerGroup.BaseURL and a slash. E.g. server address A and APIUri "/Scan" give A +
      /// "/api/Scan".
      /// </summary>
      protected Uri RequestUri( APIRequestBase inRequest )
      {
        String lAPIUri = inRequest.APIUri;
        if( lAPIUri.StartsWith( '/' ) )
        {
          return new Uri( inRequest.Server.Address + "/api" + lAPIUri );
        }
        return new Uri( inRequest.Server.Address + APIServerGroup.BaseURL + "/" + lAPIUri );
      }


      /// <summary>
      /// A faulted or cancelled POST skips reading and goes straight to eReadComplete, where the
      /// typed Complete reports an error because WebTask did not complete successfully.
      /// </summary>
      public virtual void CheckResponse()
      {
        if( !WebTask.IsCompleted )
        {
          return;
        }
        State = WebTask.IsCompletedSuccessfully ? EState.eReading : EState.eReadComplete;
      }


      public virtual void CheckReading()
      {
        State = EState.eReadComplete;
      }


      /// <summary>
      /// Entries in eError skip the cookie capture; WebTask is cleared before the client is
      /// disposed.
      /// </summary>
      public virtual void Complete()
      {
        if( State != EState.eError )
        {
          State = EState.eFinalized;
          GetAuthCookie();
        }
        WebTask = null;

        Client.Dispose();
      }
    }

    /// <summary>
    /// T is the request type and U the response type read from JSON. DoRequest closes this type by
    /// reflection over T and the request's ResultType, so U needs a public parameterless
    /// constructor and the constructor below must keep the parameter list DoRequest looks up.
    /// </summary>
    private class RequestEntry<T, U> : RequestEntry where T : APIRequestBase where U : APIResponse, new()
    {
      public T Request { get; set; }

      public bool UseMainThread { get; set; }

      public Task<U> ReadingTask { get; set; }

      public Action<T> Success { get; set; }

      public Action<T> Error { get; set; }


      public RequestEntry( T inRequest, Action<T> inSuccess, Action<T> inError,
                           CancellationToken? inCancellationToken, bool inUseMainThread, TimeSpan? inTimeout = null )
      {
        State = EState.ePending;

        Request = inRequest;
        Success = inSuccess;
        Error = inError;
        Cancellation = inCancellationToken;
        UseMainThread = inUseMainThread;
        Timeout = inTimeout;
      }


      /// <summary>
      /// Every request is a JSON POST of the request object, serialized as object so the properties
      /// of its runtime type are written. The optional Timeout replaces the client's default.
      /// </summary>
      public override void Start()
      {
        State = EState.eSent;
        Client = new System.Net.Http.HttpClient( GetClientHandler() );
        if( Timeout.HasValue )
        {
          Client.Timeout = Timeout.Value;
        }

        if( Cancellation == null )
        {
          WebTask = Client.PostAsJsonAsync<object>( RequestUri( Request ), Request );
        }
        else
        {
          WebTask = Client.PostAsJsonAsync<object>( RequestUri( Request ), Request, Cancellation.Value );
        }
      }


      /// <summary>
      /// Non-success HTTP status codes also reach eReading, since PostAsJsonAsync completes
      /// normally for them; the body is then parsed as U.
      /// </summary>
      public override void CheckResponse()
      {
        base.CheckResponse();
        if( State == EState.eReading )
        {
          ReadingTask = WebTask.Result.Content.ReadFromJsonAsync<U>();
        }
      }


      /// <summary>
      /// Stays in eReading until the JSON parse finishes, whether it succeeded or failed.
      /// </summary>
      public override void CheckReading()
      {
        if( !ReadingTask.IsCompleted )
        {
          return;
        }
        base.CheckReading();
      }


      /// <summary>
      /// The parsed result, its HTTP status code and the server are attached to the request before
      /// any callback, so success and error handlers can both read Request.Result. Success needs
      /// both the POST and the parse to succeed; a failed parse makes ReadingTask.Result throw,
      /// which is caught and reported through DoError.
      /// </summary>
      public override void Complete()
      {
        if( State != EState.eError )
        {
          try
          {
            U result = ReadingTask?.Result;
            if( result != null )
            {
              result.StatusCode = WebTask.Result.StatusCode;
              result.Server = Request.Server;

              Request.Result = result;
            }

            if( WebTask.IsCompletedSuccessfully && ReadingTask.IsCompletedSuccessfully )
            {
              DoSuccess( Request );
            }
            else
            {
              DoError( Request );
            }
          }
          catch( Exception e )
          {
            TORSARIA.App.Logger.gLogger.Error( e, "Error during Complete()" );
            DoError( Request );
          }
        }
        else
        {
          DoError( Request );
        }
        ReadingTask = null;
        base.Complete();
      }


      /// <summary>
      /// With UseMainThread the callback is only posted, so it may run after the entry is
      /// finalized; exceptions from a callback run inline are swallowed.
      /// </summary>
      public void DoSuccess( T inRequest )
      {
        if( Success == null )
        {
          return;
        }
        try
        {
          if( UseMainThread )
          {
            MainThread.BeginInvokeOnMainThread( () => Success( inRequest ) );
          }
          else
          {
            Success( inRequest );
          }
        }
        catch { }
      }


      /// <summary>
      /// With no error callback and ShowErrors set, installs one that shows an alert with the
      /// APIUri and either the numeric and named status (e.g. "404 NotFound") or "no answer" when
      /// the POST itself failed. The status text is built now because base.Complete clears WebTask
      /// afterwards.
      /// </summary>
      public void DoError( T inRequest )
      {
        if( Error == null )
        {
          if( !ShowErrors )
          {
            return;
          }
          String lStatus = ( WebTask?.IsCompletedSuccessfully ?? false ) ? $"{(int)WebTask.Result.StatusCode} {WebTask.Result.StatusCode}" : "no answer";
          Error = inFailed => Shell.Current?.CurrentPage?.DisplayAlert( "Request failed", $"{inFailed.APIUri}: {lStatus}", "OK" );
        }
        try
        {
          if( UseMainThread )
          {
            MainThread.BeginInvokeOnMainThread( () => Error( inRequest ) );
          }
          else
          {
            Error( inRequest );
          }
        }
        catch { }
      }

    }  // private class RequestEntry

    private EUserType mUserType;
    /// <summary>
    /// Entries still in progress, shared between callers and the processing thread; every access
    /// takes a lock on the list, and since the lock is reentrant a callback run inline on Run's
    /// thread can still add entries.
    /// </summary>
    private List<RequestEntry> mEntries;
    /// <summary>
    /// Thread running Run; DoRequest wakes its waits through CancelWait.
    /// </summary>
    private CancellableThread mProcessor;

    /// <summary>
    /// Used when a caller passes UseMainThread as null.
    /// </summary>
    public bool DefaultMainThread { get; set; } = true;  //  default in case nullable version isn't passed


    protected Requester( EUserType inUserType )
    {
      mUserType = inUserType;
      mEntries = new();

      mProcessor = new CancellableThread( Run, "Requestor" );
      global = this;  //  Run's health checks go through global
      mProcessor.Start();
    }

    /// <summary>
    ///   Stops processing
    /// </summary>
    public static void StopService()
    {
      global.Stop();
    }

    public void Stop()
    {
      mProcessor.Cancel = true;
    }


    /// <summary>
    /// Loop of the processing thread: it waits up to 100 seconds when idle or 100 ms while entries
    /// are in flight, then advances every entry one step. Finished entries are gathered during the
    /// pass and removed afterwards, so the list is not changed during iteration.
    /// </summary>
    private void Run()
    {
      List<RequestEntry> lFinished = new();
      // Health checks are queued once, before the first pass.
      CheckAllServerGroups();
      while( !( mProcessor.Cancel ) )
      {
        if( mEntries.Count == 0 )
        {
          mProcessor.Wait( 100 * 1000 );   //  more powerful than Sleep: allows the cancel to work immediately
        }
        else
        {
          mProcessor.Wait( 100 );  //  more powerful than Sleep: allows the cancel to work immediately
        }
        lock( mEntries )
        {
          foreach( RequestEntry request in mEntries.ToList() )  //  a callback on this thread may add a request
          {
            request.Process();
            if( ( request.State == RequestEntry.EState.eFinalized ) || ( request.State == RequestEntry.EState.eError ) )
            {
              lFinished.Add( request );
            }
          }
        }
        foreach( RequestEntry request in lFinished )
        {
          lock( mEntries )
          {
            mEntries.Remove( request );
          }
        }
        lFinished.Clear();
      }
    }

    /// <summary>
    /// A Server argument is used only when the request has none yet. Without either, the server
    /// comes from the given group, else the request's own group, else Primary; a null result makes
    /// DoRequest refuse the request.
    /// </summary>
    private void ComputeServer( APIRequestBase inRequest, APIServer Server, APIServerGroup ServerGroup )
    {

      inRequest.Server ??= Server;
      if( inRequest.Server != null )
      {
        return;
      }
      var ServerGroupToUse = ServerGroup ?? inRequest.ServerGroup ?? APIServerGroup.Primary;
      inRequest.Server = ServerGroupToUse.GetCurrentServer();
    }

    /// <summary>
    /// Same choice as ComputeServer, but awaits the group's asynchronous server lookup.
    /// </summary>
    private async Task ComputeServerAsync( APIRequestBase inRequest, APIServer Server, APIServerGroup ServerGroup )
    {

      inRequest.Server ??= Server;
      if( inRequest.Server != null )
      {
        return;
      }
      var ServerGroupToUse = ServerGroup ?? inRequest.ServerGroup ?? APIServerGroup.Primary;
      inRequest.Server = await ServerGroupToUse.GetCurrentServerAsync();
    }

    /// <summary>
    /// True only means the request was queued, not that it succeeded; false means no Requester
    /// exists or no server was resolved.
    /// </summary>
    public static bool StartRequest<T>( T inRequest, Action<T> inSuccess, Action<T> inError = null,
                                        CancellationToken? inCancellationToken = null,
                                        bool? UseMainThread = null,
                                        APIServer Server = null, APIServerGroup ServerGroup = null,
                                        bool showErrors = true )
       where T : APIRequestBase
    {
      if( global == null )
      {
        return false;
      }
      return global.Request( inRequest, inSuccess, inError, inCancellationToken, UseMainThread, Server, ServerGroup, showErrors );
    }



    public bool Request<T>( T inRequest, Action<T> inSuccess, Action<T> inError = null,
                            CancellationToken? inCancellationToken = null,
                            bool? UseMainThread = null,
                            APIServer Server = null, APIServerGroup ServerGroup=null,
                            bool showErrors = true )
       where T : APIRequestBase
    {
      ComputeServer( inRequest, Server, ServerGroup );
      // A null timeout lets the request's own RequestTimeout apply.
      return DoRequest( inRequest, inSuccess, inError, inCancellationToken, UseMainThread, null, showErrors ) != null;
    }

    public bool DefaultWaitForEventProcessing { get; set; } = false;  //  default in case nullable version isn't passed

    /// <summary>
    /// Has no showErrors parameter, so these requests keep ShowErrors true.
    /// </summary>
    public static async Task<bool> StartRequestAsync<T>( T inRequest, Action<T> inSuccess, Action<T> inError = null,
                                                         CancellationToken? inCancellationToken = null,
                                                         bool? UseMainThread = null,
                                                         APIServer Server = null, APIServerGroup ServerGroup = null,
                                                         bool? WaitForEventProcessing = null)
       where T : APIRequestBase
    {
      if( global == null )
      {
        return false;
      }
      return await global.RequestAsync( inRequest, inSuccess, inError, inCancellationToken, UseMainThread, Server, ServerGroup, WaitForEventProcessing );
    }



    /// <summary>
    ///   Sends a request on a seperate thread
    /// </summary>
    public async Task<bool> RequestAsync<T>( T inRequest, Action<T> inSuccess, Action<T> inError = null,
                                             CancellationToken? inCancellationToken = null,
                                             bool? UseMainThread = null,
                                             APIServer Server = null, APIServerGroup ServerGroup = null,
                                             bool? WaitForEventProcessing = null)
       where T : APIRequestBase
    {
      await ComputeServerAsync( inRequest, Server, ServerGroup );
      RequestEntry e = DoRequest( inRequest, inSuccess, inError, inCancellationToken, UseMainThread );
      if( e == null )
      {
        return false;
      }

      // Polls the entry state every 100 ms until it is finalized or in error; with UseMainThread
      // the callbacks are only posted by then and may not have run yet.
      if( WaitForEventProcessing ?? DefaultWaitForEventProcessing )
      {
        while( ( e.State != RequestEntry.EState.eFinalized ) && ( e.State != RequestEntry.EState.eError ) )
        {
          await Task.Delay( 100 );
        }
      }

      return true;
    }


    /// <summary>
    /// Returns null, queueing nothing, when the request has no server. The entry type is closed
    /// over T and the runtime ResultType by reflection, since U is not known at compile time; e.g.
    /// a request type R whose ResultType is S yields RequestEntry&lt;R, S&gt;.
    /// </summary>
    private RequestEntry DoRequest<T>( T inRequest, Action<T> inSuccess, Action<T> inError,
                                       CancellationToken? inCancellationToken = null,
                                       bool? UseMainThread = null,
                                       TimeSpan? inTimeout = null,
                                       bool inShowErrors = true ) where T : APIRequestBase
    {
      APIServer lServer = inRequest.Server;
      if( lServer == null )
      {
        return null;
      }
      if( lServer.IsLocalProcess )
      {
        lServer.Check();
      }
      Type lResultType = inRequest.ResultType;
      ConstructorInfo lConstructor = typeof( RequestEntry<,> ).MakeGenericType( typeof( T ), lResultType )
                                                              .GetConstructor( new[]
                                                                                  {
                                                                                    typeof( T ),
                                                                                    typeof( Action<T> ),
                                                                                    typeof( Action<T> ),
                                                                                    typeof( CancellationToken? ),
                                                                                    typeof( bool ),
                                                                                    typeof( TimeSpan? )
                                                                                  }
                                                                             );

      bool lUseMainThread = UseMainThread ?? DefaultMainThread;
      // An explicit inTimeout overrides the request's RequestTimeout; null from both leaves the
      // HttpClient default.
      RequestEntry lRequest = lConstructor.Invoke( new object[] { inRequest, inSuccess, inError, inCancellationToken, lUseMainThread,
                                                                  inTimeout ?? inRequest.RequestTimeout } ) as RequestEntry;
      lRequest.ShowErrors = inShowErrors;
      lock( mEntries )
      {
        mEntries.Add( lRequest );
      }
      // Wakes Run from its idle wait so the new entry starts without waiting up to 100 seconds.
      mProcessor.CancelWait();
      Thread.Yield();
      return lRequest;
    }
  }

}
