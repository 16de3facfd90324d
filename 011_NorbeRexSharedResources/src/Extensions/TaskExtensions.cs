/*
 * Task helpers for logging faults and for running continuations on the caller's synchronization
 * context.
 */
using System;
using System.Threading;

using System.Threading.Tasks;

namespace NorbeRex.SharedResources.Extensions
{
    public static partial class TaskExtensions
    {
        public static void LogExceptions( this Task task )
        {
            // The continuation runs only on failure; Flatten unwraps nested AggregateExceptions so
            // each inner exception is logged separately.
            task.ContinueWith(
                t =>
                    {
                        if ( t.Exception == null )
                        {
                            return;
                        }

                        foreach ( var exception in t.Exception.Flatten().InnerExceptions )
                        {
                            LogException( exception );
                        }
                    }, TaskContinuationOptions.OnlyOnFaulted );
        }

        public static Task Continue<T>( this Task<T> task, Action<Task<T>> action )
        {
            // Captured when Continue is called, so call it from a thread that has a context; the
            // returned task finishes once action is posted, not when it runs.
            var context = SynchronizationContext.Current;

            return task.ContinueWith(
                t => context.Post( o => action(t), null ) );
        }
    }
}
