using System;
using System.Text.Json.Serialization;

namespace TORSARIA {

	/// <summary>
    /// Test the server.  A good response indicates the server is operational and is
    /// compatible with the app.
    /// </summary>
    public class HealthCheck : APIRequest<HealthCheckResult>
    {
        [ JsonInclude ]
        public string ClientVersion;

        [ JsonInclude ]
        public string Platform;

        [ JsonInclude ]
        public string Idiom;

        /// <summary>
        /// Field initializers survive deserialization when the member is absent, so a missing
        /// APIVersion reads as "0" on either side.
        /// </summary>
        [ JsonInclude ]
        public string APIVersion = "0";

        public HealthCheck( string clientVersion, string platform, string idiom )
        {
            ClientVersion = clientVersion;
            Platform = platform;
            Idiom = idiom;
            // Ten seconds, set here so every health check uses it unless changed afterwards.
            RequestTimeout = new TimeSpan( 0, 0, 10 );
		}

        public override string APIUri => "/HealthCheck";
    }

    public class HealthCheckResult : APIResponse
    {
        /**
         *  These fields may be required for subclass JSON serialization, but not for straight HealthCheck class.
         */

        [ JsonInclude ]
        public int Status;
        [ JsonInclude ]
        public string ServerVersion;
        /// <summary>
        /// Defaults to "0" when the server omits it, matching the request's default.
        /// </summary>
        [JsonInclude]
        public string APIVersion = "0";

        [ JsonConstructor ]
        public HealthCheckResult() {
            //required for subclass JSON deserialization
        }

        public HealthCheckResult( int status, string serverVersion ) {
            Status        = status;
            ServerVersion = serverVersion;
        }
    }
}
