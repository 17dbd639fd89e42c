/*
 * Runs the Requester against the stubs/HQServer fixture: start-up and health checks of the server
 * groups, failing over from a server that does not answer, typed results, the login cookie, and
 * how failures without an error callback are shown. Each test resets the global Requester through
 * StartRequester or Instantiate, and most call LoggedOut first so no cookie from an earlier test
 * is carried.
 */
using System.Net;
using HQApp;
using Microsoft.Maui.Controls;
using TORSARIA;
using Xunit;
using static HQTests.HQServerFixture;

namespace HQTests
{
	/// <summary>
	/// The collection shares the server fixture and keeps these tests from running beside others
	/// that use the global Requester.
	/// </summary>
	[Collection( "Requester" )]
	public class RequesterTests
	{
		private readonly HQServerFixture mServer;

		public RequesterTests( HQServerFixture inServer )
		{
			mServer = inServer;
		}

		private static ExamData ExamsOfJune2() => new ExamData { ExamDate = new DateTime( 2025, 6, 2 ) };

		[Fact]
		public async Task InstantiateChecksEveryServerAndCurrentFollows()
		{
			// The Requester is global, so any earlier instance is stopped before a new one starts.
			Requester.global?.Stop();
			await Requester.Instantiate( Requester.EUserType.eUser, inDefaultUseMainThread: false );
			// eUser sets the users base path and the two built-in primary servers, the first
			// current and no support servers.
			Assert.Equal( "/api/Users", APIServerGroup.BaseURL );
			Assert.Equal( new[] { "HQServer", "Azure" }, APIServerGroup.Primary.Select( s => s.Name ) );
			Assert.Same( APIServerGroup.Primary[0], APIServerGroup.Primary.Current );
			Assert.Empty( APIServerGroup.Support );

			// the built-in servers do not answer here: their health checks make them inactive
			await Until( () => APIServerGroup.Primary.All( s => !s.Active ) );

			var lServer = new APIServer( "Stand-in", mServer.Address, true ) { Active = false };
			APIServerGroup.Primary.Add( lServer );
			APIServerGroup.Support.Add( lServer );
			Requester.CheckAllServerGroups();
			await Until( () => lServer.Active );
			await Until( () => APIServerGroup.Support.Current == lServer );
			Assert.Same( lServer, APIServerGroup.Primary.Current );
		}

		[Fact]
		public async Task ServerThatDoesNotAnswerGivesWayToTheNext()
		{
			APIServer lServer = await mServer.StartRequester();
			APIServer lDead = DeadServer();
			APIServerGroup.Primary.Insert( 0, lDead );
			APIServerGroup.Primary.Current = lDead;
			int lValid = 0;
			Requester.CheckAllServers( APIServerGroup.Primary, () => Interlocked.Increment( ref lValid ) );
			await Until( () => !lDead.Active );
			await Until( () => lValid == 1 );
			Assert.Same( lServer, APIServerGroup.Primary.Current );
			Assert.True( lServer.Active );

			// a server address that is no URL fails the request: its error callback runs
			Assert.False( await Send( ExamsOfJune2(), new APIServer( "Typo", "hq server", true ) ) );

			// a request with no server at all is not started
			APIServerGroup.Support.Clear();
			APIServerGroup.Support.Current = null;
			Assert.False( Requester.StartRequest( new GetScan(), r => { } ) );
		}

		[Fact]
		public async Task RequestGivesTypedResultAndLaterRequestsCarryTheLoginCookie()
		{
			APIServer lServer = await mServer.StartRequester();
			Requester.LoggedOut();
			var lLogin = new Login( "hq", "dreyes", "polygraph1" );
			// A good login runs the success callback with OK, the user's details and permissions,
			// and the server that answered.
			Assert.True( await Send( lLogin ) );
			Assert.Equal( HttpStatusCode.OK, lLogin.Result.LoginResultCode );
			Assert.Equal( ( "Dana", "Reyes", 1001L ), ( lLogin.Result.FirstName, lLogin.Result.LastName, lLogin.Result.Key.Index ) );
			Assert.Contains( Permissions.kPolygraphExaminer, lLogin.Result.Perms );
			Assert.Same( lServer, lLogin.Result.Server );

			// behind the login: answered only with the cookie; StartRequestAsync waits for the callback when asked
			ExamData lExams = ExamsOfJune2();
			bool lDone = false;
			// With WaitForEventProcessing the task ends after the callback ran, so lDone is
			// already set.
			Assert.True( await Requester.StartRequestAsync( lExams, r => lDone = true, WaitForEventProcessing: true ) );
			Assert.True( lDone );
			Assert.Equal( HttpStatusCode.OK, lExams.Result.StatusCode );
			Assert.Equal( new long[] { 5001, 5002, 5003, 5004 }, lExams.Result.Exams.Select( e => e.TestSeriesKey.Index ) );
			Assert.Equal( "Maria", lExams.Result.Exams[0].EmployeeFName );

			// a success callback on the Requester's own thread starts the next request, which goes out as well
			var lPerson = new TaskCompletionSource<PersonDetail>( TaskCreationOptions.RunContinuationsAsynchronously );
			// The chained PersonDetail request is started from inside the ExamDetail success
			// callback and still completes.
			Assert.True( Requester.StartRequest( new ExamDetail( lExams.Result.Exams[0].TestSeriesKey ),
			                                     r => Requester.StartRequest( new PersonDetail( r.Result.ExamineeKey ), p => lPerson.TrySetResult( p ),
			                                                                  p => lPerson.TrySetException( new Exception( "PersonDetail failed" ) ) ) ) );
			PersonDetail lDetail = await lPerson.Task.WaitAsync( TimeSpan.FromSeconds( 30 ) );
			Assert.Equal( ( "Maria", "Santos" ), ( lDetail.Result.FirstName, lDetail.Result.LastName ) );
			Assert.Equal( new[] { "555-0101" }, lDetail.Result.PhoneNums.Select( n => n.PhoneNumber ) );
		}

		[Fact]
		public async Task LoggedOutDropsTheCookie()
		{
			await mServer.StartRequester();
			Assert.True( await Send( new Login( "HQ", "sokafor", "polygraph2" ) ) );
			Assert.True( await Send( ExamsOfJune2() ) );

			// After LoggedOut the cookie is gone, so the exam list fails through its error
			// callback and Result stays null.
			Requester.LoggedOut();
			ExamData lExams = ExamsOfJune2();
			Assert.False( await Send( lExams ) );
			Assert.Null( lExams.Result );
		}

		[Fact]
		public async Task WrongPasswordIsRefusedAndGivesNoCookie()
		{
			await mServer.StartRequester();
			Requester.LoggedOut();
			var lLogin = new Login( "HQ", "dreyes", "wrong" );
			// A wrong password still ends in the success callback, with Unauthorized in both codes
			// and no key, and gives no cookie for the next request.
			Assert.True( await Send( lLogin ) );
			Assert.Equal( HttpStatusCode.Unauthorized, lLogin.Result.LoginResultCode );
			Assert.Equal( HttpStatusCode.Unauthorized, lLogin.Result.StatusCode );
			Assert.Null( lLogin.Result.Key );

			ExamData lExams = ExamsOfJune2();
			Assert.False( await Send( lExams ) );
			Assert.Null( lExams.Result );
		}

		[Fact]
		public async Task FailedRequestWithoutErrorCallbackIsShownUnlessShowErrorsIsFalse()
		{
			await mServer.StartRequester();
			Requester.LoggedOut();
			var lOutput = new StringWriter();
			TextWriter lConsole = Console.Out;
			// Console output is captured through a synchronized writer since requests finish on
			// other threads; the old writer and Shell.Current are restored in finally.
			Console.SetOut( TextWriter.Synchronized( lOutput ) );
			Shell.Current = new Shell { CurrentPage = new Page() };
			try
			{
				// The first request has showErrors false and prints nothing; the second fails with
				// 401 and the third on a dead server with no answer, both printed.
				Assert.True( Requester.StartRequest( new ExamDetail( new PrimaryKey( 5001, PrimaryKey.EOwner.eTestSeries ) ), r => { }, showErrors: false ) );
				Assert.True( Requester.StartRequest( ExamsOfJune2(), r => { } ) );
				Assert.True( Requester.StartRequest( ExamsOfJune2(), r => { }, Server: DeadServer() ) );
				await Until( () => lOutput.ToString().Contains( "Request failed: ExamData: 401 Unauthorized [OK]" )
				                   && lOutput.ToString().Contains( "Request failed: ExamData: no answer [OK]" ) );
				// A further second gives a late ExamDetail message time to appear before checking
				// it never did.
				await Task.Delay( 1000 );
				Assert.DoesNotContain( "ExamDetail", lOutput.ToString() );
			}
			finally
			{
				Shell.Current = null;
				Console.SetOut( lConsole );
			}
		}
	}
}
