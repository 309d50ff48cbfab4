using Android_Data_Recovery.Dialogs;
using Xunit;

namespace AndroidDataRecovery.Tests
{
    /// <summary>
    /// Feedback: the send FeedbackDialog runs, through 003's file reporter. Its stand-in writes one
    /// line per reported file to reportfile.txt beside the program.
    /// </summary>
    public class FeedbackTests : IDisposable
    {
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "feedback-" + Guid.NewGuid().ToString("N"));
        private readonly string m_record = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "reportfile.txt");

        public FeedbackTests()
        {
            Directory.CreateDirectory(m_dir);
            File.WriteAllText(Path.Combine(m_dir, "AndroidDataRecovery.db"), "db");
        }

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
        }

        // Lines of the stand-in's record that name a file of this test's folder or a message file.
        private List<string> Recorded()
        {
            if (!File.Exists(m_record))
            {
                return new List<string>();
            }
            return File.ReadAllLines(m_record).Where(l => l.Contains("path=" + m_dir) || l.Contains("_Feedback.txt")).ToList();
        }

        [Fact]
        public void Send_ReportsTheMessageAndEachAttachment()
        {
            File.WriteAllText(Path.Combine(m_dir, "Exception.log"), "log");
            int before = Recorded().Count;

            Assert.Equal(0, FeedbackReport.Send("user@example.com", "It does not connect.", true, true, m_dir));

            List<string> lines = Recorded().Skip(before).ToList();
            Assert.Equal(3, lines.Count);
            Assert.Single(lines, l => l.Contains("_Feedback.txt\tpath="));
            Assert.Single(lines, l => l.Contains("_Exception.log\tpath=" + Path.Combine(m_dir, "Exception.log") + "\t"));
            Assert.Single(lines, l => l.Contains("_AndroidDataRecovery.db\tpath=" + Path.Combine(m_dir, "AndroidDataRecovery.db") + "\t"));
        }

        [Fact]
        public void Send_MissingAttachment_Fails()
        {
            Assert.NotEqual(0, FeedbackReport.Send("user@example.com", "It does not connect.", true, true, m_dir));
        }
    }
}
