/*
 * Starts a scan on one server and polls it until a file or a cancellation arrives. WaitForScan
 * sends GetScan, whose result supplies RefCode and, when none was given, the server; a timer then
 * sends CheckScan every 10 seconds with that reference. Update finishes on a cancelled result or
 * one carrying FileData, Error on a failed request, and both stop the timer before calling the
 * stored callback. CancelScan stops polling and asks the server to cancel, keeping the callbacks
 * only when the final result is wanted.
 */
using System;
using System.Threading.Tasks;
using TORSARIA;
using Microsoft.Maui.ApplicationModel;

namespace HQApp
{
  public class ScanPoller
  {
    public ScanPoller( APIServer inServer = null )
    {
      Server = inServer;
    }

    public string RefCode;
    public GetScanResult Result;

    private Action<GetScanResult, ScanPoller> OnComplete;
    private Action<ScanPoller> OnError;
    private System.Threading.Timer PollingTimer;

    private APIServer Server;

    public async Task<bool> WaitForScan( Action<GetScanResult, ScanPoller> inComplete,
                                         Action<ScanPoller> inError )
    {
      RefCode = null;
      OnComplete = inComplete;
      OnError = inError;

      GetScan lRequest = new();
      if( !await Requester.StartRequestAsync( lRequest, inRequest => Update( inRequest.Result ), inRequest => Error( inRequest.Result ), null, null, Server ) )
      {
        return false;
      }

      PollingTimer = new System.Threading.Timer( Poll, null, 10000, 10000 );
      return true;
    }

    public void StopPolling()
    {
      PollingTimer?.Dispose();
      PollingTimer = null;
    }

    public void CancelScan( bool inWantsFinalResult = false )
    {
      if( PollingTimer == null )
      {
        return;
      }
      StopPolling();
      if( !inWantsFinalResult )
      {
        OnComplete = null;
        OnError = null;
      }

      CancelScan lRequest = new( RefCode );
      Requester.global.Request( lRequest, inRequest => Update( inRequest.Result ), inRequest => Error( inRequest.Result ), null, null,  Server);
    }

    private void Poll( object state )
    {
      if( RefCode == null )
      {
        return;
      }

      CheckScan lRequest = new( RefCode );
      Requester.global.Request( lRequest, inRequest => Update( inRequest.Result ), inRequest => Error( inRequest.Result ), null, null, Server );
    }

    private void Error( GetScanResult inResult )
    {
      StopPolling();
      Result = inResult;
      OnError?.Invoke( this );
    }

    private void Update( GetScanResult inResult )
    {
      Server ??= inResult.Server;

      // ??= keeps the first reference, so later results never replace it.
      RefCode ??= inResult.ScanRef;
      if( inResult.Cancelled )
      {
        StopPolling();
        Result = inResult;
        OnComplete?.Invoke( inResult, this );
        return;
      }
      if( inResult.FileData == null )
      {
        return;
      }
      StopPolling();
      Result = inResult;
      OnComplete?.Invoke( inResult, this );
    }
  }

}
