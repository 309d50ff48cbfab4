using System.Threading;

namespace androidDataAnalysis
{
    /// <summary>
    /// Keeps the UI thread's SynchronizationContext (no WPF type, so the library also runs where
    /// WPF is absent). Analysers call their adapter on their worker thread.
    /// </summary>
    internal static class analysisDispatcherHelper
    {
        internal static SynchronizationContext UIContext { get; private set; }

        /// <summary>
        /// Called on the UI thread (AnalysisFactory.InitAnalysisInMainThread).
        /// </summary>
        public static void Initialize()
        {
            UIContext = SynchronizationContext.Current;
        }
    }
}
