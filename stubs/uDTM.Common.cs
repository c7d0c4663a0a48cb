// Stand-in for the DTM framework that the frame application supplies: uDTM.Common.
namespace uDTM.Common
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Log of the DTM, handed in by the frame.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Logs an informational message.
        /// </summary>
        void Info(string message);

        /// <summary>
        /// Logs an error message.
        /// </summary>
        void Error(string message);

        /// <summary>
        /// Logs a message together with the exception that caused it.
        /// </summary>
        void Exception(string message, Exception exception);
    }

    /// <summary>
    /// Logger that writes each line to Trace.
    /// </summary>
    public class TraceLogger : ILogger
    {
        /// <summary>
        /// Logs an informational message.
        /// </summary>
        public void Info(string message)
        {
            Trace.TraceInformation(message);
        }

        /// <summary>
        /// Logs an error message.
        /// </summary>
        public void Error(string message)
        {
            Trace.TraceError(message);
        }

        /// <summary>
        /// Logs a message together with the exception that caused it.
        /// </summary>
        public void Exception(string message, Exception exception)
        {
            Trace.TraceError("{0}{1}{2}", message, Environment.NewLine, exception);
        }
    }
}
