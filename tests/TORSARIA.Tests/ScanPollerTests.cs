/*
 * Drives ScanPoller, which asks the support server for a scan and polls it until a file comes
 * back, the scan is cancelled or the server fails. WaitForScan returns true once polling starts;
 * RefCode is set later, so each test waits for it before writing a file or cancelling.
 */
using HQApp;
using TORSARIA;
using Xunit;
using static HQTests.HQServerFixture;

namespace HQTests
{
	/// <summary>
	/// Shares the server fixture and global Requester with the other Requester tests, one at a
	/// time.
	/// </summary>
	[Collection( "Requester" )]
	public class ScanPollerTests
	{
		private readonly HQServerFixture mServer;

		public ScanPollerTests( HQServerFixture inServer )
		{
			mServer = inServer;
		}

		[Fact]
		public async Task ScanPollsTheSupportStationUntilTheFileComesBack()
		{
			await mServer.StartRequester();
			var lDone = new TaskCompletionSource<GetScanResult>( TaskCreationOptions.RunContinuationsAsynchronously );
			var lPoller = new ScanPoller();
			Assert.True( await lPoller.WaitForScan( ( r, p ) => lDone.TrySetResult( r ), p => lDone.TrySetException( new Exception( "scan failed" ) ) ) );
			await Until( () => lPoller.RefCode != null );

			byte[] lData = { 0x49, 0x44, 0x01, 0x02 };
			// A file written to the stub's scan folder is what the next poll returns.
			File.WriteAllBytes( Path.Combine( mServer.ScanFolder, "license.png" ), lData );
			GetScanResult lResult = await lDone.Task.WaitAsync( TimeSpan.FromSeconds( 30 ) );
			Assert.False( lResult.Cancelled );
			Assert.Equal( "license.png", lResult.FileName );
			Assert.Equal( lData, lResult.FileData );
			// The result carries the poller's reference, and the poller keeps the same result
			// object.
			Assert.Equal( lPoller.RefCode, lResult.ScanRef );
			Assert.Same( lResult, lPoller.Result );
		}

		[Fact]
		public async Task CancelledScanEndsWithCancelledOrSilently()
		{
			await mServer.StartRequester();
			GetScanResult lFinal = null;
			var lPoller = new ScanPoller();
			Assert.True( await lPoller.WaitForScan( ( r, p ) => lFinal = r, p => throw new Exception( "scan failed" ) ) );
			await Until( () => lPoller.RefCode != null );
			// Asking for a final result sends a cancelled result to the success callback; the
			// plain CancelScan below sets a cancelled Result but runs neither callback.
			lPoller.CancelScan( inWantsFinalResult: true );
			await Until( () => lFinal != null );
			Assert.True( lFinal.Cancelled );
			Assert.Equal( lPoller.RefCode, lFinal.ScanRef );

			bool lCalled = false;
			var lQuiet = new ScanPoller();
			Assert.True( await lQuiet.WaitForScan( ( r, p ) => lCalled = true, p => lCalled = true ) );
			await Until( () => lQuiet.RefCode != null );
			lQuiet.CancelScan();
			await Until( () => lQuiet.Result != null );
			Assert.True( lQuiet.Result.Cancelled );
			Assert.False( lCalled );
		}

		[Fact]
		public async Task ScanOnAStationThatDoesNotAnswerFails()
		{
			await mServer.StartRequester();
			var lFailed = new TaskCompletionSource<ScanPoller>( TaskCreationOptions.RunContinuationsAsynchronously );
			// A poller on a server that does not answer still starts, then hands itself to the
			// failure callback with no Result.
			var lPoller = new ScanPoller( DeadServer() );
			Assert.True( await lPoller.WaitForScan( ( r, p ) => { }, p => lFailed.TrySetResult( p ) ) );
			Assert.Same( lPoller, await lFailed.Task.WaitAsync( TimeSpan.FromSeconds( 30 ) ) );
			Assert.Null( lPoller.Result );
			lPoller.StopPolling();
		}
	}
}
