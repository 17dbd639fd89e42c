/*
 * Checks EmailLogger and LogAccumulator against the SmtpReceiver fixture, reading each mail it
 * takes in and checking after a pause that nothing more arrived. EmailLogger mails single entries
 * at its level; LogAccumulator gathers entries and mails a batch when it is full or its period
 * ends, only when the batch holds a warning, or at once for levels from ImmediateSend.
 */
using TORSARIA.App;
using Xunit;

namespace HQTests
{
	/// <summary>
	///   The loggers that send their messages as mail, to a receiver on 127.0.0.1:25.
	/// </summary>
	public class MailLoggerTests : IClassFixture<SmtpReceiver>
	{
		/// <summary>
		/// One receiver serves all tests of this class.
		/// </summary>
		private readonly SmtpReceiver mSmtp;

		public MailLoggerTests( SmtpReceiver inSmtp )
		{
			mSmtp = inSmtp;
		}

		[Fact]
		public async Task EmailLoggerMailsEachMessageFromItsLevel()
		{
			var lLogger = new EmailLogger( "HQ error report" );
			// Arguments are mail host, sender and receiver, which the mail shows as From and To.
			lLogger.SetEmailOptions( "127.0.0.1", "status@hq.example", "admin@hq.example" );
			lLogger.Username = "dreyes";
			lLogger.Log( "below the logger's level" );
			// Only the error is mailed; its text starts with the user line, a blank line and a
			// fixed heading, then the level and message.
			lLogger.Error( "Check-in of exam 5004 failed" );

			SmtpReceiver.Mail lMail = await mSmtp.Next();
			Assert.Equal( ( "status@hq.example", "admin@hq.example", "HQ error report" ), ( lMail.From, lMail.To, lMail.Subject ) );
			Assert.StartsWith( "User: dreyes\r\n\r\nAn error has occurred while processing:", lMail.Text );
			Assert.Contains( "Error  Check-in of exam 5004 failed", lMail.Text );
			// After a pause the receiver has nothing further, so the below-level entry made no
			// mail.
			await Task.Delay( 500 );
			Assert.False( mSmtp.Waiting );
		}

		[Fact]
		public async Task LogAccumulatorMailsEachFullBatchThatHasAWarning()
		{
			// A zero period with a maximum of two makes batches of two entries.
			var lLogger = new LogAccumulator( "HQ log", TimeSpan.Zero, inMaxCount: 2 );
			lLogger.SetEmailOptions( "127.0.0.1", "status@hq.example", "admin@hq.example" );
			lLogger.Log( "only information" );
			lLogger.Debug( "nothing to send" );
			lLogger.Log( "exam list loaded" );
			lLogger.Warning( "examiner list empty" );

			// the first batch of two had no warning: it is dropped
			SmtpReceiver.Mail lMail = await mSmtp.Next();
			Assert.Equal( "HQ log", lMail.Subject );
			// The batch text has a heading line, a blank line, then one line per entry naming its
			// level and message.
			Assert.Matches( @"No Levels  Accumulated Logs:\r\n\r\n.*eGeneral .*exam list loaded\r\n.*eWarning .*examiner list empty\r\n", lMail.Text );
			Assert.DoesNotContain( "only information", lMail.Text );

			// From now on an error is mailed at once instead of waiting for a full batch.
			lLogger.ImmediateSend = Logger.ELogLevel.eError;
			lLogger.Error( "server gone" );
			lMail = await mSmtp.Next();
			Assert.Matches( @"eError .*server gone", lMail.Text );
			await Task.Delay( 500 );
			Assert.False( mSmtp.Waiting );

			// timed, its first report already due: each period with a warning is mailed, until it is closed
			var lTimed = new LogAccumulator( "HQ timed", TimeSpan.FromMilliseconds( 300 ), inFirstReport: DateTime.Now.AddMinutes( -1 ) );
			lTimed.SetEmailOptions( "127.0.0.1", "status@hq.example", "admin@hq.example" );
			lTimed.Warning( "first period" );
			Assert.Contains( "first period", ( await mSmtp.Next() ).Text );
			lTimed.Warning( "second period" );
			Assert.Contains( "second period", ( await mSmtp.Next() ).Text );
			lTimed.Close();
			lTimed.Warning( "after closing" );
			await Task.Delay( 1000 );
			Assert.False( mSmtp.Waiting );
		}
	}
}
