/*
 * Reads call history rows from Android call-log SQLite files and reports each one as a CallChunk.
 * The constructor registers two row queries and two count queries, against tables named calls and
 * logs, for the sqliteAnalysis base to run on each file. ProcessSqlReader then turns each row into
 * a chunk, stores it and passes it to the adapter with the running count and the expected total.
 */
using System.Data.SQLite;

namespace androidDataAnalysis
{
    internal class CallAnalysis : sqliteAnalysis
    {
        public CallAnalysis()
        {
            try
            {
                m_type = tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_CALL;

                // The alias datatime must match the name ProcessSqlReader reads. Numbers of two
                // characters or fewer are dropped. If a file lacks one of the two tables, that
                // query fails and AnalysisDBData skips it.
                m_dbAnalyse.Add("select name, number, date/1000 as datatime , type, duration from calls where length(number) > 2 order by datatime desc");
                m_dbAnalyse.Add("select name, number, date/1000 as datatime , type, duration from logs where length(number) > 2 order by datatime desc");

                m_calcCount.Add("select count(_id) from calls where length(number) > 2");
                m_calcCount.Add("select count(_id) from logs where length(number) > 2");

            }
            catch
            {
                // If setup throws, the base resources are released before the exception is passed
                // on.
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// One CallChunk per row, from the columns the queries above alias.
        /// </summary>
        protected override void ProcessSqlReader(SQLiteDataReader reader)
        {
            CallChunk chunk;

            while (reader.Read() && !m_stopThread)
            {
                chunk = new CallChunk();
                chunk.Name = ReadText(reader, "name");
                chunk.Number = ReadText(reader, "number");
                chunk.DateTime = ReadNumber(reader, "datatime");
                chunk.Type = (int)ReadNumber(reader, "type");
                chunk.Duration = ReadNumber(reader, "duration");
                chunk.IsDeleted = false;

                m_datas.Add(chunk);

                if (null != m_adapter)
                {
                    // The position reported is the number of chunks collected so far across every
                    // file and query.
                    m_adapter.DoReceive(m_type, chunk, (uint)m_datas.Count, m_total);
                }
            }
        }
    }
}
