/*
 * Runs a subclass's SQL over each input SQLite file and hands the resulting rows to the subclass.
 * OnExecute runs AnalysisPrepare, AnalysisDBData and AnalysisDeletedData in that order, and stops
 * between them when m_stopThread is set. AnalysisDBData adds to m_total from the m_calcCount
 * queries. It then opens a fresh connection for each m_dbAnalyse query and passes the reader to
 * ProcessSqlReader, which subclasses override to build chunks into m_datas.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace androidDataAnalysis
{
    internal class sqliteAnalysis : dataAnalysisBase
    {
        /// <summary>
        /// The expected record count summed over all files, sent with every DoReceive as the total.
        /// </summary>
        protected uint m_total = 0;

        /// <summary>
        /// These queries are tried in order for each file, and only the first nonzero result is
        /// added to m_total.
        /// </summary>
        protected readonly List<string> m_calcCount = new List<string>();

        protected readonly List<string> m_dbAnalyse = new List<string>();


        public sqliteAnalysis()
        {
        }
        
        
        //---------------------------------------------------------------------
        protected int SqlCalcCount(string name, string sql)
        {
            if (!System.IO.File.Exists(name))
            {
                return 0;
            }

            SQLiteConnection conn = new SQLiteConnection();
            
            //Open a connection to the database
            SQLiteConnectionStringBuilder connstr = new SQLiteConnectionStringBuilder();
            connstr.DataSource = name;
            
            conn.ConnectionString = connstr.ToString();
            conn.Open();
            
            SQLiteCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            
            try
            {
                 // The query is run once here only to catch an SQLite error before a reader is
                 // opened. ExecuteReader then runs it again.
                 cmd.ExecuteNonQuery();
            }
            catch (SQLiteException)
            {
                 conn.Close();
                 return 0;
            }
            SQLiteDataReader reader = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
            reader.Read();
            int sqlCount;
            
            sqlCount = reader.GetInt32(0);
            reader.Close();
            conn.Close();

            return sqlCount;
        }
        
        //---------------------------------------------------------------------
        protected virtual void ProcessSqlReader(SQLiteDataReader reader)
        {

        }

        //---------------------------------------------------------------------
        // Column readers for the row readers; a NULL gives "" or 0.
        protected static string ReadText(SQLiteDataReader reader, string column)
        {
            return Convert.ToString(reader[column]);
        }

        protected static long ReadNumber(SQLiteDataReader reader, string column)
        {
            object value = reader[column];
            if (value is DBNull)
            {
                return 0;
            }
            return Convert.ToInt64(value);
        }

        //---------------------------------------------------------------------
        protected override void OnExecute()
        {
            // Results are cleared even when there are no files, so a rerun never mixes old and new
            // chunks.
            m_datas.Clear();
            
            if (null == m_files || 0 == m_files.Length)
            {
                return;
            }

            m_total = 0;
            
            // m_stopThread is checked between phases, before each file and query, and per row by
            // the call, message and WhatsApp readers, so a cancel takes effect there.
            if (m_stopThread)
            {
                return;
            }
            
            this.AnalysisPrepare();
            
            if (m_stopThread)
            {
                return;
            }
            
            this.AnalysisDBData();

            if (m_stopThread)
            {
                return;
            }
            
            this.AnalysisDeletedData();
        }
        
        //---------------------------------------------------------------------
        protected virtual void AnalysisPrepare()
        {
            
        }

        //---------------------------------------------------------------------
        protected virtual void AnalysisDBData()
        {
            int calcIndex, analyseIndex, index;
            uint sqlCount;
            string file;
            string sql;
            SQLiteConnection conn;
            SQLiteCommand cmd;
            SQLiteConnectionStringBuilder connstr;
            SQLiteDataReader reader;

            for (index = 0; index < m_files.Length && !m_stopThread; ++index)
            {
                file = m_files[index];

                //open file
                if (!System.IO.File.Exists(file))
                {
                    continue;
                }

                //get record count
                for (calcIndex = 0; calcIndex < m_calcCount.Count; ++calcIndex)
                {
                    sql = m_calcCount[calcIndex];

                    sqlCount = (uint)this.SqlCalcCount(file, sql);
                    if (0 == sqlCount)
                    {
                        continue;
                    }

                    m_total += sqlCount;
                    break;
                }

                // Each query gets its own connection, because the reader is opened with
                // CloseConnection and closing it ends the connection.
                for (analyseIndex = 0; analyseIndex < m_dbAnalyse.Count && !m_stopThread; ++analyseIndex)
                {
                    //Open a connection to the database
                    conn = new SQLiteConnection();
                    connstr = new SQLiteConnectionStringBuilder();
                    connstr.DataSource = file;
                    conn.ConnectionString = connstr.ToString();
                    conn.Open();

                    //execute command and callback
                    cmd = conn.CreateCommand();
                    cmd.CommandText = m_dbAnalyse[analyseIndex];
                    try
                    {
                        // A failing query, such as one for a table the file lacks, is skipped
                        // here, and the next query is tried on a new connection.
                        cmd.ExecuteNonQuery();
                    }
                    catch (SQLiteException)
                    {
                        conn.Close();

                        continue;
                    }
                    reader = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    try
                    {
                        // The finally block closes the reader and connection even if the
                        // subclass's row reader throws.
                        ProcessSqlReader(reader);
                    }
                    finally
                    {
                        reader.Close();
                        conn.Close();
                    }
                }
            }
        }

        protected virtual void AnalysisDeletedData()
        {

        }
    }
}
