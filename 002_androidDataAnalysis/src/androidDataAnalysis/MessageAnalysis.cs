/*
 * Reads SMS rows and reports each as a MessageChunk, naming the sender from a matching contact. It
 * owns a ContactAnalysis, and its setters forward the ROM type and Android version to it.
 * AnalysisPrepare runs that contact analysis over m_extfiles before the message query runs.
 * ProcessSqlReader then looks up each sender through pairContactNames, and Dispose releases the
 * inner analysis before the base.
 */
using System.Collections.Generic;
using System.Data.SQLite;

namespace androidDataAnalysis
{
    internal class MessageAnalysis : sqliteAnalysis
    {
        protected ContactAnalysis m_contactAnalysis = null;

        public MessageAnalysis()
        {
            try
            {
                m_type = tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_MESSAGE;
                
                // date/1000 is aliased datetime, type is aliased flags and body is aliased text,
                // and rows come newest first. These aliases must match the names ProcessSqlReader
                // reads.
                m_dbAnalyse.Add("select _id, thread_id, address,  date/1000 as datetime, type as flags, body as text from sms order by date desc");
                
                // The total counts message rows, as each reported entry is one.
                m_calcCount.Add("select count(_id) from sms");
            	// If this throws, the catch below disposes the base before the exception is passed
            	// on.
            	m_contactAnalysis = new ContactAnalysis();
            
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }
        
        
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // The inner analysis is set to null after disposal, so a second Dispose call
                    // skips it. The finally block makes the base dispose run even if the inner
                    // dispose throws.
                    if (null != m_contactAnalysis)
                    {
                        m_contactAnalysis.Dispose();
                        m_contactAnalysis = null;
                    }
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }
            base.Dispose(false);
        }
        
        
        
        public override void setAndroidRomType(tagAndroidRomType romType)
        {
            m_androidRomType = romType;
            if (null != m_contactAnalysis)
            {
                // Forwarded so that the contacts are parsed with the same ROM type and version as
                // the messages.
                m_contactAnalysis.setAndroidRomType(romType);
            }
        }

        public override void setAndroidVersion(double ver)
        {
            m_androidVersion = ver;
        
            if (null != m_contactAnalysis)
            {
                m_contactAnalysis.setAndroidVersion(ver);
            }
        }

        protected override void AnalysisPrepare()
        {
            // If the contact analysis is still running after parse returns, this polls every 300
            // ms until it finishes. While a stop is requested, each poll calls cancelAnalysis.
            // Either way, no message is matched against a partly built contact list.
            m_contactAnalysis.parse(m_extfiles, null, null);
            
            if (m_contactAnalysis.isAnalysing())
            {
                do
                {
                    if (m_stopThread)
                    {
                        m_contactAnalysis.cancelAnalysis();
                    }
                    System.Threading.Thread.Sleep(300);
                } while (m_contactAnalysis.isAnalysing());
            }
        }

        /// <summary>
        /// One MessageChunk per row. The sender is named from the contacts read in
        /// AnalysisPrepare; their phone numbers went through CountryCode.EraseArea, so the address
        /// is compared in that form. When several contacts match, the first is taken.
        /// </summary>
        protected override void ProcessSqlReader(SQLiteDataReader reader)
        {
            MessageChunk chunk;
            List<string> names;
            string number;

            while (reader.Read() && !m_stopThread)
            {
                chunk = new MessageChunk();
                chunk.ID = ReadNumber(reader, "_id");
                chunk.ThreadID = ReadNumber(reader, "thread_id");
                chunk.Address = ReadText(reader, "address");
                chunk.DateTime = ReadNumber(reader, "datetime");
                chunk.Flags = (int)ReadNumber(reader, "flags");
                chunk.Text = ReadText(reader, "text");
                chunk.IsDeleted = false;

                number = chunk.Address;
                // A copy is normalised, so chunk.Address keeps the address as stored in the
                // database.
                CountryCode.EraseArea(ref number);
                names = m_contactAnalysis.pairContactNames(number);
                if (null != names && 0 != names.Count)
                {
                    chunk.ContactName = names[0];
                }

                m_datas.Add(chunk);

                if (null != m_adapter)
                {
                    m_adapter.DoReceive(m_type, chunk, (uint)m_datas.Count, m_total);
                }
            }
        }
    }
}
