using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using HQApp;
using TORSARIA;
using Xunit;

namespace HQTests
{
	/// <summary>
	///   Tests that use the Requester, the server groups or the ScanPoller (all global) run one at a time.
	/// </summary>
	[CollectionDefinition( "Requester" )]
	public class RequesterCollection : ICollectionFixture<HQServerFixture>
	{
	}

	/// <summary>
	///   Runs stubs/HQServer on a free loopback port with its own scan and output folders.
	/// </summary>
	public sealed class HQServerFixture : IDisposable
	{
		private readonly Process mProcess;
		private readonly string mFolder;

		public string Address { get; }
		public string ScanFolder => Path.Combine( mFolder, "scans" );
		public string OutFolder => Path.Combine( mFolder, "out" );

		public HQServerFixture()
		{
			// Each fixture gets its own temp folder holding scans and out; Dispose deletes it.
			mFolder = Directory.CreateTempSubdirectory( "hqserver" ).FullName;
			// Port 0 lets the OS choose a free port; FreePort releases it again so the server can
			// bind it.
			Address = $"http://127.0.0.1:{FreePort()}";
			// The server dll path comes from assembly metadata; First throws if "HQServerDll" is
			// missing.
			string lDll = typeof( HQServerFixture ).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First( a => a.Key == "HQServerDll" ).Value;
			// Runs under DOTNET_HOST_PATH when set, otherwise under "dotnet" found on PATH.
			var lStart = new ProcessStartInfo( Environment.GetEnvironmentVariable( "DOTNET_HOST_PATH" ) ?? "dotnet" )
			{
				RedirectStandardOutput = true,
				RedirectStandardError = true
			};
			// ArgumentList passes each argument separately, so paths with spaces arrive intact.
			foreach( string lArg in new[] { lDll, "--urls", Address, "--scans", ScanFolder, "--out", OutFolder, "--Logging:LogLevel:Default=Warning" } )
			{
				lStart.ArgumentList.Add( lArg );
			}
			mProcess = Process.Start( lStart );
			// The empty handlers keep both redirected pipes drained, so the server never stalls on
			// a full output buffer.
			mProcess.OutputDataReceived += ( s, e ) => { };
			mProcess.ErrorDataReceived += ( s, e ) => { };
			mProcess.BeginOutputReadLine();
			mProcess.BeginErrorReadLine();

			using var lClient = new HttpClient();
			Stopwatch lWatch = Stopwatch.StartNew();
			// Polls every 200 ms; gives up if the process exits or 30 s pass.
			while( !Answers( lClient ) )
			{
				if( mProcess.HasExited || lWatch.Elapsed > TimeSpan.FromSeconds( 30 ) )
				{
					throw new InvalidOperationException( $"stubs/HQServer did not start on {Address}" );
				}
				Thread.Sleep( 200 );
			}
		}

		private bool Answers( HttpClient inClient )
		{
			try
			{
				// .Result wraps a refused connection in AggregateException, which means the server
				// is not up yet.
				return inClient.PostAsync( Address + "/api/HealthCheck", new StringContent( "{}", null, "application/json" ) ).Result.IsSuccessStatusCode;
			}
			catch( AggregateException )
			{
				return false;
			}
		}

		public void Dispose()
		{
			// Waits for the exit before deleting the folder, which the server may still hold open.
			mProcess.Kill();
			mProcess.WaitForExit();
			Directory.Delete( mFolder, true );
		}

		public static int FreePort()
		{
			var lListener = new TcpListener( IPAddress.Loopback, 0 );
			lListener.Start();
			int lPort = ( (IPEndPoint)lListener.LocalEndpoint ).Port;
			lListener.Stop();
			return lPort;
		}

		/// <summary>
		///   A loopback address where nothing answers.
		/// </summary>
		public static APIServer DeadServer() => new APIServer( "Nobody", $"http://127.0.0.1:{FreePort()}", true );

		/// <summary>
		///   A fresh Requester as the app starts it, once the built-in servers' health checks are done, with the
		///   stand-in as the current server of both groups.
		/// </summary>
		public async Task<APIServer> StartRequester()
		{
			// Stops any earlier global Requester so tests do not share one.
			Requester.global?.Stop();
			await Requester.Instantiate( Requester.EUserType.eUser, inDefaultUseMainThread: false );
			await Until( () => APIServerGroup.Primary.All( s => !s.Active ) );
			var lServer = new APIServer( "Stand-in", Address, true );
			APIServerGroup.Primary.Insert( 0, lServer );
			APIServerGroup.Primary.Current = lServer;
			APIServerGroup.Support.Add( lServer );
			APIServerGroup.Support.Current = lServer;
			return lServer;
		}

		/// <summary>
		///   Sends a request through the Requester; true when its success callback ran, false for its error callback.
		/// </summary>
		public static Task<bool> Send<T>( T inRequest, APIServer inServer = null ) where T : APIRequestBase
		{
			// Continuations run asynchronously, so the test does not resume on the Requester's
			// callback thread.
			var lDone = new TaskCompletionSource<bool>( TaskCreationOptions.RunContinuationsAsynchronously );
			Assert.True( Requester.StartRequest( inRequest, r => lDone.TrySetResult( true ), r => lDone.TrySetResult( false ), Server: inServer ) );
			// WaitAsync throws TimeoutException after 30 s if neither callback runs.
			return lDone.Task.WaitAsync( TimeSpan.FromSeconds( 30 ) );
		}

		public static async Task Until( Func<bool> inCondition, int inSeconds = 30 )
		{
			Stopwatch lWatch = Stopwatch.StartNew();
			while( !inCondition() )
			{
				Assert.True( lWatch.Elapsed < TimeSpan.FromSeconds( inSeconds ), "timed out" );
				await Task.Delay( 50 );
			}
		}
	}
}
