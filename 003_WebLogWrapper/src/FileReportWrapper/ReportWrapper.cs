using System;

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
        /// Returns 0 when the file was reported; the ID it was given can then be read through
        /// GetID until the next Report or Dispose. The ID of an earlier report is released first.
        /// </summary>
        public unsafe int Report(FileReportWrapper fileReportWrapper)
        {
            this.ReleaseID();
            return Module1.ReportFile(fileReportWrapper.FileName, fileReportWrapper.FilePath, fileReportWrapper.FileDesc, fileReportWrapper.FileMD5, fileReportWrapper.LangCode, fileReportWrapper.ReportType, fileReportWrapper.Version, out this.m_pID);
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
