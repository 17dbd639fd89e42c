/*
 * Runs a minimal SMTP server on the loopback port 25 so tests can read what the code under test
 * mails. The constructor starts listening and an accept loop hands each connection to Serve. Serve
 * answers every command with 250, gathers the DATA block and queues a parsed Mail on an unbounded
 * channel. Next reads that queue with a 20-second limit, and Dispose stops the listener, which
 * ends the accept loop.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Channels;

namespace HQTests
{
	/// <summary>
	///   Takes mail on 127.0.0.1:25 (plain SMTP, no extensions) and keeps each message's subject and text.
	/// </summary>
	public sealed class SmtpReceiver : IDisposable
	{
		public record Mail( string From, string To, string Subject, string Text );

		/// <summary>
		/// Port 25 on loopback, so only one receiver per process can be listening at a time.
		/// </summary>
		private readonly TcpListener mListener = new TcpListener( IPAddress.Loopback, 25 );
		private readonly Channel<Mail> mMails = Channel.CreateUnbounded<Mail>();

		public SmtpReceiver()
		{
			mListener.Start();
			// The accept loop runs unawaited for the receiver's lifetime.
			_ = AcceptAll();
		}

		public void Dispose()
		{
			mListener.Stop();
		}

		public async Task<Mail> Next()
		{
			// WaitAsync throws TimeoutException if no mail arrives within 20 seconds.
			return await mMails.Reader.ReadAsync().AsTask().WaitAsync( TimeSpan.FromSeconds( 20 ) );
		}

		/// <summary>
		/// True while queued mails have not yet been taken by Next.
		/// </summary>
		public bool Waiting => mMails.Reader.Count > 0;

		private async Task AcceptAll()
		{
			try
			{
				while( true )
				{
					// Each client is served unawaited so a slow session does not hold up the next
					// accept.
					_ = Serve( await mListener.AcceptTcpClientAsync() );
				}
			}
			catch( Exception ) when( !mListener.Server.IsBound )
			{
			}
			catch( ObjectDisposedException )
			{
			}
		}

		private async Task Serve( TcpClient inClient )
		{
			using( inClient )
			{
				var lReader = new StreamReader( inClient.GetStream(), Encoding.ASCII );
				var lWriter = new StreamWriter( inClient.GetStream(), Encoding.ASCII ) { NewLine = "\r\n", AutoFlush = true };
				string lFrom = null, lTo = null, lLine;
				await lWriter.WriteLineAsync( "220 localhost" );
				while( ( lLine = await lReader.ReadLineAsync() ) != null )
				{
					// Commands are matched on their first four characters, upper-cased; a shorter
					// line is compared whole, so "HELO" and "helo x" both reach the generic 250
					// reply.
					string lCommand = lLine.Length < 4 ? lLine : lLine.Substring( 0, 4 ).ToUpperInvariant();
					if( lCommand == "DATA" )
					{
						await lWriter.WriteLineAsync( "354 end with <CRLF>.<CRLF>" );
						var lData = new StringBuilder();
						while( ( lLine = await lReader.ReadLineAsync() ) != null && lLine != "." )
						{
							// Dot-stuffing is undone: a line "..x" is stored as ".x", and a lone
							// "." ends the data.
							lData.Append( lLine.StartsWith( ".." ) ? lLine.Substring( 1 ) : lLine ).Append( "\r\n" );
						}
						mMails.Writer.TryWrite( Parse( lFrom, lTo, lData.ToString() ) );
						await lWriter.WriteLineAsync( "250 OK" );
						continue;
					}
					// "MAIL FROM:<a@b>" keeps "a@b": everything after the first colon, with spaces
					// and angle brackets trimmed off both ends.
					lFrom = lCommand == "MAIL" ? lLine.Substring( lLine.IndexOf( ':' ) + 1 ).Trim( ' ', '<', '>' ) : lFrom;
					lTo = lCommand == "RCPT" ? lLine.Substring( lLine.IndexOf( ':' ) + 1 ).Trim( ' ', '<', '>' ) : lTo;
					await lWriter.WriteLineAsync( lCommand == "QUIT" ? "221 bye" : "250 OK" );
					if( lCommand == "QUIT" )
					{
						break;
					}
				}
			}
		}

		private static Mail Parse( string inFrom, string inTo, string inMessage )
		{
			// Headers end at the first blank line; folded header lines are joined with a space so
			// each header sits on one line.
			int lSplit = inMessage.IndexOf( "\r\n\r\n" );
			string lHeaders = inMessage.Substring( 0, lSplit ).Replace( "\r\n ", " " ).Replace( "\r\n\t", " " );
			string lBody = inMessage.Substring( lSplit + 4 );
			// Header names match case-insensitively and the first match wins; a missing header
			// gives null.
			string Header( string inName ) => lHeaders.Split( "\r\n" ).Where( h => h.StartsWith( inName + ":", StringComparison.OrdinalIgnoreCase ) )
			                                          .Select( h => h.Substring( inName.Length + 1 ).Trim() ).FirstOrDefault();
			string lEncoding = Header( "Content-Transfer-Encoding" )?.ToLowerInvariant();
			if( lEncoding == "base64" )
			{
				// Base64 bodies are decoded after their line breaks are removed and read as UTF-8.
				lBody = Encoding.UTF8.GetString( Convert.FromBase64String( lBody.Replace( "\r\n", "" ) ) );
			}
			else if( lEncoding == "quoted-printable" )
			{
				var lBytes = new List<byte>();
				// Soft line breaks ("=" at line end) are removed first; then "=C3=A9" becomes
				// bytes 0xC3 0xA9, read as UTF-8 "é".
				string lText = lBody.Replace( "=\r\n", "" );
				for( int i = 0; i < lText.Length; i++ )
				{
					// An "=" is decoded only when it has more than two characters after it; in the
					// last two positions it stays a literal byte.
					bool lEscape = lText[i] == '=' && i + 2 < lText.Length;
					lBytes.Add( lEscape ? Convert.ToByte( lText.Substring( i + 1, 2 ), 16 ) : (byte)lText[i] );
					i += lEscape ? 2 : 0;
				}
				lBody = Encoding.UTF8.GetString( lBytes.ToArray() );
			}
			return new Mail( inFrom, inTo, Header( "Subject" ), lBody );
		}
	}
}
