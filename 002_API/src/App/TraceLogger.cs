/*
 * Writes each entry through System.Diagnostics.Trace as time, thread, level name and message, with
 * the trace indent level set to the current section depth.
 */
using System;
using System.Diagnostics;

namespace TORSARIA.App
{
    public class TraceLogger : Logger 
    {
        public TraceLogger() 
        {
        }

        protected override void DoLog(DateTime inTimestamp, string inThread, ELogLevel inLevel, string inMessage, object inContext)
        {
            string m = string.Format("{0} [{1}] {2}: {3}", 
                inTimestamp.ToShortTimeString(), inThread, GetLevel(inLevel), inMessage );
            Trace.IndentLevel = Section;
            Trace.WriteLine(m);
        }
    }
}
