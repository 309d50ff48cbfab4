using System;
using System.Collections.Generic;
using System.Threading;

namespace androidDataAnalysis
{
    /// <summary>
    /// Fields and lifecycle shared by the analysers: parse stores its arguments and runs OnExecute
    /// on a worker thread; the analysing flag is set before parse returns and cleared when
    /// OnExecute ends.
    /// </summary>
    internal abstract class dataAnalysisBase : IAnalysisBase, IDisposable
    {
        protected tagAnalysisDataType m_type;
        protected readonly List<object> m_datas = new List<object>();
        protected string[] m_files = null;
        protected string[] m_extfiles = null;
        protected volatile bool m_stopThread = false;
        protected IAnalysisAdapter m_adapter = null;
        protected tagAndroidRomType m_androidRomType;
        protected double m_androidVersion = 0;

        private volatile bool m_analysing = false;
        private Thread m_thread = null;

        protected abstract void OnExecute();

        public void parse(string[] files, string[] extfiles, IAnalysisAdapter adapter)
        {
            if (m_analysing)
            {
                throw new InvalidOperationException("An analysis is already running.");
            }

            m_files = files;
            m_extfiles = extfiles;
            m_adapter = adapter;
            m_stopThread = false;
            m_analysing = true;

            m_thread = new Thread(this.Run);
            m_thread.IsBackground = true;
            m_thread.Start();
        }

        private void Run()
        {
            try
            {
                this.OnExecute();
            }
            catch (Exception e)
            {
                // A damaged database ends the run with the records read so far; an exception left
                // to escape a worker thread would end the program.
                System.Diagnostics.Trace.TraceError(e.ToString());
            }
            finally
            {
                m_analysing = false;
            }
        }

        public bool isAnalysing()
        {
            return m_analysing;
        }

        public void cancelAnalysis()
        {
            m_stopThread = true;
        }

        public virtual void setAndroidRomType(tagAndroidRomType romType)
        {
            m_androidRomType = romType;
        }

        public virtual void setAndroidVersion(double ver)
        {
            m_androidVersion = ver;
        }

        public List<object> getDatas()
        {
            return new List<object>(m_datas);
        }

        /// <summary>
        /// Stops a running analysis and waits for its worker (unless called from the worker, e.g.
        /// by the adapter).
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_stopThread = true;
                if (null != m_thread && Thread.CurrentThread != m_thread)
                {
                    m_thread.Join();
                }
                m_datas.Clear();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
