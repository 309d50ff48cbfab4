/*
 * Lets callers send analytics events and file reports through a native logging module, using one
 * shared instance. GetInstance creates that instance under a static mutex and starts MessageLoop
 * on a background task. GAReport packs its arguments into a GAInfo, enqueues it under
 * m_MessageQueueLock and signals m_MessageQueueEvent, and the loop drains the queue through
 * GAReportInternal. ReportFile instead runs on the caller's thread: it passes a file to
 * ReportWrapper and copies back the ID it returns. Dispose calls Shutdown, which sets m_Terminate,
 * wakes the loop, waits for it, and then closes the handles and destroys the native object.
 */
using System;
using System.IO;
using FileReportWrapper;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;
namespace WebLogWrapper
{
    public partial class CWebLogWrapper : IDisposable
    {
        public bool m_InitFlag;

        /// <summary>
        /// The constructor gets this native object from Module1.CreateExportObj, and Shutdown hands
        /// it to Module1.DestroyExportObj once the loop has ended.
        /// </summary>
        public unsafe IWebLog* m_pWebLog;

        public FileReportWrapper.ReportWrapper m_ReportWrapper;

        /// <summary>
        /// Holds GAInfo items in arrival order. GAReport callers and the loop thread share it, so
        /// every access goes through m_MessageQueueLock.
        /// </summary>
        public Queue m_MessageQueue;

        public Task m_MessageLoopTask;

        public Mutex m_MessageQueueLock;

        /// <summary>
        /// Manual-reset, so it stays signaled until the loop resets it after waking. GAReport, a
        /// failed send and Shutdown all set it.
        /// </summary>
        public EventWaitHandle m_MessageQueueEvent;

        /// <summary>
        /// Only Shutdown sets this. After that, GAReport drops new events and the loop exits at its
        /// next wake.
        /// </summary>
        public bool m_Terminate;

        public string m_UserGUID;

        public string m_UserID;

        public static CWebLogWrapper GetInstance()
        {
            if (CWebLogWrapper.m_Singleton == null)
            {
                CWebLogWrapper.m_Mutex.WaitOne();
                // Checked again after taking m_Mutex, so two threads racing past the first check
                // still create only one instance and one loop task.
                if (CWebLogWrapper.m_Singleton == null)
                {
                    CWebLogWrapper.m_Singleton = new CWebLogWrapper();
                    // The loop starts together with the instance, so events queued by GAReport
                    // straight after creation are picked up on its first wake.
                    CWebLogWrapper.m_Singleton.m_MessageLoopTask = Task.Factory.StartNew(new Action(CWebLogWrapper.m_Singleton.MessageLoop));
                }
                CWebLogWrapper.m_Mutex.ReleaseMutex();
            }
            return CWebLogWrapper.m_Singleton;
        }

        /// <summary>
        /// Returns -1 when path names no existing file, and otherwise the result of
        /// ReportWrapper.Report. fileID is written only on a 0 result and keeps its passed value on
        /// any other result.
        /// </summary>
        public unsafe int ReportFile(string name, string path, ref string fileID)
        {
            if (this.m_ReportWrapper == null)
            {
                // Created on first use and then reused, so each report releases the previous
                // report's ID; Dispose frees the last one.
                this.m_ReportWrapper = new FileReportWrapper.ReportWrapper();
            }
            int result;
            if (!File.Exists(path))
            {
                result = -1;
            }
            else
            {
                FileReportWrapper.FileReportWrapper fileReportWrapper = new FileReportWrapper.FileReportWrapper();
                // Description, MD5, language and version are sent empty; only the name, the path
                // and the fixed report type carry values.
                fileReportWrapper.FileDesc = string.Empty;
                fileReportWrapper.FileMD5 = string.Empty;
                fileReportWrapper.FileName = name;
                fileReportWrapper.FilePath = path;
                fileReportWrapper.LangCode = string.Empty;
                fileReportWrapper.ReportType = "102";
                fileReportWrapper.Version = string.Empty;
                result = this.m_ReportWrapper.Report(fileReportWrapper);
                if (result == 0)
                {
                    // Copies the null-terminated native ID into a new managed string, so fileID
                    // stays usable after the next Report releases the buffer.
                    fileID = new string(this.m_ReportWrapper.GetID());
                }
            }
            return result;
        }

        public void GAReport(string op_id, string product_name, string product_version, string category, string action, string result_lable, string dimension)
        {
            if (!this.m_Terminate)
            {
                GAInfo goalReport = new GAInfo();
                goalReport.Category = category;
                goalReport.Dimension = dimension;
                goalReport.ID = op_id;
                goalReport.Lable = result_lable;
                goalReport.Name = product_name;
                goalReport.Version = product_version;
                goalReport.Action = action;
                this.m_MessageQueueLock.WaitOne();
                this.m_MessageQueue.Enqueue(goalReport);
                this.m_MessageQueueLock.ReleaseMutex();
                // Set after the enqueue, so the item is already in the queue when the loop wakes
                // and counts it.
                this.m_MessageQueueEvent.Set();
            }
        }

        public string GetUserGuid()
        {
            return this.m_UserGUID;
        }

        public string GetUserID()
        {
            return this.m_UserID;
        }

        public string GetPCInfo()
        {
            return CGetSystemInfo.getSysVersion();
        }

        public string GetLanguageInfo()
        {
            return CGetSystemInfo.getSysLanguage();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stops the loop thread and closes the queue handles before the report ID is
                // freed.
                this.Shutdown();
                // Frees the native ID buffer that the last ReportFile left.
                this.m_ReportWrapper?.Dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private unsafe CWebLogWrapper()
        {
            this.m_InitFlag = false;
            this.m_pWebLog = null;
            this.m_ReportWrapper = null;
            this.m_MessageQueue = null;
            this.m_MessageLoopTask = null;
            this.m_MessageQueueLock = null;
            this.m_MessageQueueEvent = null;
            this.m_Terminate = false;
            this.m_UserGUID = string.Empty;
            this.m_UserID = string.Empty;
            this.m_pWebLog = Module1.CreateExportObj();
            this.m_MessageQueue = new Queue();
            this.m_MessageQueueLock = new Mutex();
            // Created unsignaled, so MessageLoop blocks until the first GAReport or Shutdown.
            this.m_MessageQueueEvent = new EventWaitHandle(false, EventResetMode.ManualReset);
        }

        /// <summary>
        /// Each wake sends every event queued by then. A report that fails is put back at the tail
        /// and the event is set again, so it is retried on the next wake until Shutdown.
        /// </summary>
        private unsafe void MessageLoop()
        {
            if (this.m_MessageQueue != null)
            {
                // If Shutdown comes before any GAReport, this first wake sees m_Terminate and the
                // loop ends without sending anything.
                this.m_MessageQueueEvent.WaitOne();
                this.m_MessageQueueEvent.Reset();
                if (!this.m_Terminate)
                {
                    while (true)
                    {
                        this.m_MessageQueueLock.WaitOne();
                        int count = this.m_MessageQueue.Count;
                        // The lock is held only for this read and for each single dequeue, so
                        // GAReport callers are not blocked while GAReportInternal runs.
                        this.m_MessageQueueLock.ReleaseMutex();
                        // Only the events queued by now: one put back after a failure waits for
                        // the next wake.
                        for (; count != 0; count--)
                        {
                            this.m_MessageQueueLock.WaitOne();
                            GAInfo goalReport = (GAInfo)this.m_MessageQueue.Dequeue();
                            this.m_MessageQueueLock.ReleaseMutex();
                            // A null item is dropped. Example: with A, B, C queued and B failing,
                            // the pass sends A and C and leaves B at the tail. Because the event
                            // is already set again, the next wait returns at once and B is
                            // retried.
                            if (goalReport != null && this.GAReportInternal(ref goalReport) != 0)
                            {
                                this.m_MessageQueueLock.WaitOne();
                                this.m_MessageQueue.Enqueue(goalReport);
                                this.m_MessageQueueLock.ReleaseMutex();
                                this.m_MessageQueueEvent.Set();
                            }
                        }
                        this.m_MessageQueueEvent.WaitOne();
                        this.m_MessageQueueEvent.Reset();
                        // m_Terminate is checked only after a wake, so a batch that is under way
                        // finishes before the loop exits.
                        if (this.m_Terminate)
                        {
                            break;
                        }
                    }
                }
            }
        }

        private unsafe void Shutdown()
        {
            this.m_Terminate = true;
            // Wakes the loop from its wait so it sees m_Terminate.
            this.m_MessageQueueEvent.Set();
            // Waits at most 60 seconds. Once the loop has ended, whatever is still queued is
            // discarded unsent and all is closed; a loop still inside a report is left the lock,
            // the event and the native object instead of having them closed under it.
            if (!this.m_MessageLoopTask.Wait(60000))
            {
                return;
            }
            this.m_MessageQueueLock.WaitOne();
            this.m_MessageQueue.Clear();
            this.m_MessageQueueLock.ReleaseMutex();
            this.m_MessageQueueEvent.Close();
            this.m_MessageQueueLock.Close();
            // The static mutex is closed too, but m_Singleton still refers to this instance, so
            // later GetInstance calls return it through the unlocked check without touching the
            // mutex.
            CWebLogWrapper.m_Mutex.Close();
            IWebLog* pWebLog = this.m_pWebLog;
            if (pWebLog != null)
            {
                Module1.DestroyExportObj(pWebLog);
            }
        }

        private static CWebLogWrapper m_Singleton;

        private static Mutex m_Mutex = new Mutex();
    }
}
