/*
 * Drives the database reader end to end. Each test builds small SQLite files in its own temp
 * folder, hands their paths to an analysis object from AnalysisFactory, and polls until the object
 * stops analysing before it reads getDatas. The Adapter records the total passed with each
 * delivered chunk. It can also cancel the analysis from inside its first callback, which is how
 * the cancel test stops a run part way. Dispose clears the SQLite connection pools before it
 * deletes the folder, so no pooled connection still holds a database file open.
 */
using System.Data.SQLite;
using androidDataAnalysis;
using Xunit;

namespace AndroidDataRecovery.Tests
{
    /// <summary>
    /// Part 002: the database reader, reached through AnalysisFactory and IAnalysisBase.
    /// </summary>
    public class AnalysisTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so every test gets a folder of
        /// its own under the temp path.
        /// </summary>
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "analysis-" + Guid.NewGuid().ToString("N"));

        public AnalysisTests()
        {
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            // Pooled connections keep their database files open, and the recursive delete below
            // would fail on them.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(m_dir, true);
        }

        private class Adapter : IAnalysisAdapter
        {
            /// <summary>
            /// When set, the first DoReceive cancels this analysis, so only what was delivered
            /// before that call is left in getDatas.
            /// </summary>
            public IAnalysisBase CancelOnFirst;
            public readonly List<uint> Totals = new List<uint>();

            public void DoReceive(tagAnalysisDataType type, object chunk, uint count, uint total)
            {
                // The total counts the rows that were kept, not the rows in the table: the calls
                // test stores three rows, drops one, and sees 2 on each call.
                Totals.Add(total);
                CancelOnFirst?.cancelAnalysis();
            }
        }

        // Creates the database file and runs each statement; rows are given as parameter values.
        private string Db(string name, string create, string insert, params object[][] rows)
        {
            string path = Path.Combine(m_dir, name);
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + path))
            {
                conn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(create, conn))
                {
                    cmd.ExecuteNonQuery();
                }
                // With no rows the insert statement never runs, which is why the test with no
                // table passes null for it.
                foreach (object[] row in rows)
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(insert, conn))
                    {
                        for (int i = 0; i < row.Length; ++i)
                        {
                            // Values bind in order to @p0, @p1, and so on, so each row must list
                            // its values in the order of the placeholders in insert.
                            cmd.Parameters.AddWithValue("@p" + i, row[i]);
                        }
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            return path;
        }

        private string ContactsDb()
        {
            // Both calls use the same file name, so the second call reopens this database and adds
            // the data table beside raw_contacts; only the second path is returned, and it is the
            // same file.
            string path = Db("contacts2.db", "create table raw_contacts (_id integer primary key, display_name text)",
                "insert into raw_contacts (_id, display_name) values (@p0, @p1)", new object[] { 1, "Ann Lee" });
            // All four rows belong to raw contact 1. Going by the assertions below, the rows with
            // mimetype_id 5 come back as phone numbers, the row with 1 as an email, and the row
            // with 7 as no address entry.
            return Db("contacts2.db", "create table data (_id integer primary key, raw_contact_id integer, mimetype_id integer, data1 text)",
                "insert into data (raw_contact_id, mimetype_id, data1) values (@p0, @p1, @p2)",
                new object[] { 1, 7, "Ann Lee" },
                new object[] { 1, 5, "+8613800138000" },
                new object[] { 1, 5, "5551234" },
                new object[] { 1, 1, "ann@example.com" });
        }

        private string CallsDb(params object[][] rows)
        {
            return Db("calllog.db", "create table calls (_id integer primary key, name text, number text, date integer, type integer, duration integer)",
                "insert into calls (name, number, date, type, duration) values (@p0, @p1, @p2, @p3, @p4)", rows);
        }

        private static List<object> Run(tagAnalysisDataType type, string[] files, string[] extfiles, IAnalysisAdapter adapter = null, Adapter canceller = null)
        {
            using (IAnalysisBase analysis = AnalysisFactory.CreateAnalysisObj(type, tagAndroidRomType.TAG_ANDROID_ROM_TYPE_UNKNOWN, 9.0))
            {
                if (canceller != null)
                {
                    canceller.CancelOnFirst = analysis;
                }
                // When no adapter is given, the canceller itself receives the chunks, and it
                // cancels the run on the first one.
                analysis.parse(files, extfiles, adapter ?? canceller);
                // parse returns while the analysis is still running, so the loop polls at most 200
                // times 50 ms, about 10 s, and the assert fails the test if the run is still
                // going.
                for (int i = 0; i < 200 && analysis.isAnalysing(); ++i)
                {
                    Thread.Sleep(50);
                }
                Assert.False(analysis.isAnalysing());
                return analysis.getDatas();
            }
        }

        [Fact]
        public void Contacts_MergeRowsIntoOneContactWithNameNumbersAndEmail()
        {
            List<object> datas = Run(tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_CONTACT, new[] { ContactsDb() }, null);

            // The four data rows merge into one ContactChunk for raw contact 1.
            ContactChunk contact = Assert.IsType<ContactChunk>(Assert.Single(datas));
            Assert.Equal(1, contact.ContactID);
            Assert.Equal("Ann Lee", contact.Name);
            // The leading +86 is dropped, so "+8613800138000" becomes "13800138000"; the other
            // number and the email come back as stored, in the order the rows were inserted.
            Assert.Equal(new[] { "13800138000", "5551234", "ann@example.com" }, contact.AddressInfo.Select(a => (string)a["key_contactd_address"]));
            Assert.Equal(new object[] { tagContactAddressType.TAG_CONTACT_ADDRESS_TYPE_PHONE_NUMBER, tagContactAddressType.TAG_CONTACT_ADDRESS_TYPE_PHONE_NUMBER, tagContactAddressType.TAG_CONTACT_ADDRESS_TYPE_EMAIL },
                contact.AddressInfo.Select(a => a["key_contactd_type"]));
        }

        [Fact]
        public void Calls_NewestFirstInSecondsAndShortNumbersLeftOut()
        {
            // Trace: the newest row (date 1700000200000) has the number "12" and is left out. The
            // other two come back newest first: 5559876 at 1700000100000 ms, which is 1700000100
            // s, then 5551234 at 1700000000999 ms, whose 999 ms part is dropped.
            string db = CallsDb(new object[] { "Bob", "5551234", 1700000000999L, 1, 60 },
                                new object[] { "", "12", 1700000200000L, 3, 0 },
                                new object[] { DBNull.Value, "5559876", 1700000100000L, 2, 5 });
            Adapter adapter = new Adapter();

            List<CallChunk> calls = Run(tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_CALL, new[] { db }, null, adapter).Cast<CallChunk>().ToList();

            Assert.Equal(new[] { "5559876", "5551234" }, calls.Select(c => c.Number));
            // The DBNull name of that row comes back as an empty string, not null.
            Assert.Equal("", calls[0].Name);
            Assert.Equal(1700000100, calls[0].DateTime);
            Assert.Equal(2, calls[0].Type);
            Assert.Equal("Bob", calls[1].Name);
            Assert.Equal(60, calls[1].Duration);
            // One delivery per kept row, each with the total 2, not 3.
            Assert.Equal(new uint[] { 2, 2 }, adapter.Totals);
        }

        [Fact]
        public void Messages_SenderNamedFromContactWhoseNumberMatches()
        {
            string db = Db("mmssms.db", "create table sms (_id integer primary key, thread_id integer, address text, date integer, type integer, body text)",
                "insert into sms (_id, thread_id, address, date, type, body) values (@p0, @p1, @p2, @p3, @p4, @p5)",
                new object[] { 1, 10, "+8613800138000", 1700000000000L, 1, "hi Ann" },
                new object[] { 2, 11, "5550000", 1600000000000L, 2, "hi stranger" });

            // The contacts file goes in as extfiles. The first message's address matches the phone
            // number stored there, so the message gets that contact's name; the second address
            // matches nothing.
            List<MessageChunk> sms = Run(tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_MESSAGE, new[] { db }, new[] { ContactsDb() }).Cast<MessageChunk>().ToList();

            Assert.Equal(2, sms.Count);
            // 1700000000000 ms becomes 1700000000 s. Flags carries the type column (1) and
            // ThreadID the thread_id (10).
            Assert.Equal(("+8613800138000", "Ann Lee", "hi Ann", 1700000000L, 1, 10L), (sms[0].Address, sms[0].ContactName, sms[0].Text, sms[0].DateTime, sms[0].Flags, sms[0].ThreadID));
            Assert.Equal("5550000", sms[1].Address);
            Assert.Null(sms[1].ContactName);
        }

        [Fact]
        public void Whatsapp_MessagesWithNumberDirectionAndText()
        {
            string db = Db("msgstore.db", "create table messages (_id integer primary key, key_remote_jid text, key_from_me integer, data text, timestamp integer)",
                "insert into messages (key_remote_jid, key_from_me, data, timestamp) values (@p0, @p1, @p2, @p3)",
                new object[] { "8613800138000@s.whatsapp.net", 0, "hello", 1700000000123L },
                new object[] { "8613800138000@s.whatsapp.net", 1, "hi back", 1700000005000L });

            List<WhatsappChunk> chats = Run(tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_WHATSAPP, new[] { db }, null).Cast<WhatsappChunk>().ToList();

            // Messages come back newest first: timestamp 1700000005000 comes before 1700000000123.
            Assert.Equal(new[] { "hi back", "hello" }, chats.Select(c => c.Text));
            // Number is the part of the jid before '@'; the full jid stays in KeyRemoteJid.
            Assert.Equal("8613800138000", chats[1].Number);
            Assert.Equal("8613800138000@s.whatsapp.net", chats[1].KeyRemoteJid);
            Assert.Equal(new[] { true, false }, chats.Select(c => c.FromMe));
            // Unlike calls and SMS, the timestamp is kept in milliseconds, with no division.
            Assert.Equal(1700000000123L, chats[1].Timestamp);
        }

        [Fact]
        public void FileWithoutTheTable_YieldsNothingAndTheRunGoesOn()
        {
            // The file without the calls table is listed first, so the run must get past it to
            // reach the second file.
            string empty = Db("empty.db", "create table other (x integer)", null);
            string calls = CallsDb(new object[] { "Bob", "5551234", 1700000000000L, 1, 60 });

            List<object> datas = Run(tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_CALL, new[] { empty, calls }, null);

            Assert.Equal("Bob", Assert.IsType<CallChunk>(Assert.Single(datas)).Name);
        }

        [Fact]
        public void CancelAnalysis_StopsTheRun()
        {
            string db = CallsDb(new object[] { "A", "5550001", 3000L, 1, 1 },
                                new object[] { "B", "5550002", 2000L, 1, 1 },
                                new object[] { "C", "5550003", 1000L, 1, 1 });

            // The first chunk cancels the run, so only row A, the newest (date 3000), is left in
            // the results.
            List<object> datas = Run(tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_CALL, new[] { db }, null, canceller: new Adapter());

            Assert.Equal("A", Assert.IsType<CallChunk>(Assert.Single(datas)).Name);
        }
    }
}
