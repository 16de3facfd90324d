using System;
using System.Diagnostics;

namespace NorbeRex.SharedResources.Extensions
{
    public static partial class TaskExtensions
    {
        /// <summary>
        /// Writes a fault that no caller observed to the trace output.
        /// </summary>
        private static void LogException(Exception exception)
        {
            Trace.TraceError(exception.ToString());
        }
    }
}
