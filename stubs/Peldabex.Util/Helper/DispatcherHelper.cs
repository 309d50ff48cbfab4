// Stand-in for the maker's utility library: runs work on the UI thread.
// It keeps the UI thread's SynchronizationContext and uses no WPF type, so callers also run
// where WPF is absent (then the work runs at once on the calling thread).
using System;
using System.Threading;

namespace Peldabex.Util.Helper
{
    public static class DispatcherHelper
    {
        private static SynchronizationContext uiContext;
        private static int uiThreadId;

        /// <summary>
        /// Called on the UI thread: keeps that thread and its SynchronizationContext.
        /// </summary>
        public static void Initialize()
        {
            uiContext = SynchronizationContext.Current;
            uiThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Runs the action at once on the UI thread, or when no context was kept; from any other
        /// thread it is posted to the UI thread and this call returns without waiting.
        /// </summary>
        public static void CheckBeginInvokeOnUI(Action action)
        {
            if (action == null)
            {
                return;
            }
            SynchronizationContext context = uiContext;
            if (context == null || Thread.CurrentThread.ManagedThreadId == uiThreadId)
            {
                action();
            }
            else
            {
                context.Post(state => action(), null);
            }
        }
    }
}
