using System;

namespace Calranex.UnityConnection.OdbcSdk
{
    /// <summary>
    /// One line of error or debug text raised by the SDK and its database interface.
    /// </summary>
    public class LogEventArgs : EventArgs
    {
        public LogEventArgs(string pLine)
        {
            Line = pLine;
        }

        public string Line { get; private set; }
    }
}
