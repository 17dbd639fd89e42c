/*
 * Its DoLog does nothing, so messages pass the base filters and are then discarded.
 */
using System;

namespace TORSARIA.App
{
    public class NullLogger : Logger 
    {
        public NullLogger()
        {
        }

        protected override void DoLog(DateTime inTimestamp, string inThread, ELogLevel inLevel, string inMessage, object inContext)
        {
        }
    }
}
