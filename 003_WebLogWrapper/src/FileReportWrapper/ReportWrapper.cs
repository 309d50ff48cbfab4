using System;
using System.Runtime.CompilerServices;

namespace FileReportWrapper
{
    public class ReportWrapper : IDisposable
    {
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ReleaseID();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The returned pointer stays owned by this object, so copy the string before calling
        /// Dispose.
        /// </summary>
        public unsafe sbyte* GetID()
        {
            return this.m_pID;
        }

        private unsafe void ReleaseID()
        {
            Module1.delete((void*)this.m_pID, 1);
            // Cleared so that a later GetID returns null.
            this.m_pID = null;
        }

        private unsafe sbyte* m_pID;
    }
}
