using System.Data.SQLite;

namespace androidDataAnalysis
{
    /// <summary>
    /// Call history; the calls and logs tables are alternatives, and numbers of two characters or
    /// fewer are excluded from both rows and counts.
    /// </summary>
    internal class CallAnalysis : sqliteAnalysis
    {
        public CallAnalysis()
        {
            try
            {
                m_type = tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_CALL;

                m_dbAnalyse.Add("select name, number, date/1000 as datatime , type, duration from calls where length(number) > 2 order by datatime desc");
                m_dbAnalyse.Add("select name, number, date/1000 as datatime , type, duration from logs where length(number) > 2 order by datatime desc");

                m_calcCount.Add("select count(_id) from calls where length(number) > 2");
                m_calcCount.Add("select count(_id) from logs where length(number) > 2");

            }
            catch
            {
                // Releases base resources if setup throws, since the caller never receives the
                // object to dispose.
                base.Dispose(true);
                throw;
            }
        }
    }
}
