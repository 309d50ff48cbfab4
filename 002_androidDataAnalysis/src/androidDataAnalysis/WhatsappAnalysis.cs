/*
 * Reads WhatsApp messages from msgstore.db. The constructor registers a query that fetches every
 * message, newest first, and a second query that counts them. ProcessSqlReader turns each result
 * row into a WhatsappChunk, appends it to the shared m_datas list and reports it to the adapter
 * when one is set. The reading loop checks m_stopThread, set by cancelAnalysis, and stops before
 * the next row once it is set.
 */
using System.Data.SQLite;

namespace androidDataAnalysis
{
    /// <summary>
    /// WhatsApp chats from msgstore.db: one WhatsappChunk per row of its messages table.
    /// </summary>
    internal class WhatsappAnalysis : sqliteAnalysis
    {
        public WhatsappAnalysis()
        {
            try
            {
                m_type = tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_WHATSAPP;

                m_dbAnalyse.Add("select key_remote_jid, key_from_me, data, timestamp from messages order by timestamp desc");

                m_calcCount.Add("select count(_id) from messages");
            }
            catch
            {
                // If setup throws, the caller never gets the object to dispose, so the base is
                // disposed here before the exception is rethrown.
                base.Dispose(true);
                throw;
            }
        }

        protected override void ProcessSqlReader(SQLiteDataReader reader)
        {
            WhatsappChunk chunk;
            int at;

            while (reader.Read() && !m_stopThread)
            {
                chunk = new WhatsappChunk();
                chunk.KeyRemoteJid = ReadText(reader, "key_remote_jid");
                at = chunk.KeyRemoteJid.IndexOf('@');
                chunk.Number = at < 0 ? chunk.KeyRemoteJid : chunk.KeyRemoteJid.Substring(0, at);
                chunk.FromMe = 0 != ReadNumber(reader, "key_from_me");
                chunk.Text = ReadText(reader, "data");
                chunk.Timestamp = ReadNumber(reader, "timestamp");
                chunk.IsDeleted = false;

                m_datas.Add(chunk);

                if (null != m_adapter)
                {
                    // The count passed is the number of records read so far, e.g. 3 after the
                    // third row.
                    m_adapter.DoReceive(m_type, chunk, (uint)m_datas.Count, m_total);
                }
            }
        }
    }
}
