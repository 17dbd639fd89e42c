namespace TORSARIA.App
{
    /// <summary>
    /// <p>
    /// A logger implementation that redirects output to another logger.
    /// </p>
    /// </summary>
    public class RedirectLogger : Logger 
    {
        protected Logger mOutputLogger;

        /// <summary>
        /// inLogger must not be null, because Log calls it without checking.
        /// </summary>
        public RedirectLogger(Logger inLogger)
        {
            mOutputLogger = inLogger;
        }

        /// <summary>
        /// Passes the call straight to the target logger unchanged. Nothing is written here, hence
        /// the empty DoLog.
        /// </summary>
        public override void Log(ELogLevel inLevel, string inMessage, object inContext = null)
        {
            mOutputLogger.Log(inLevel, inMessage, inContext);
        }

        protected override void DoLog(System.DateTime inTimestamp, string inThread, ELogLevel inLevel, string inMessage, object inContext)
        {
        }
    }
}
