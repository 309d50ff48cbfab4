using System.Data.SQLite;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android_Data_Recovery.Managers;
using Xunit;

namespace AndroidDataRecovery.Tests
{
    /// <summary>
    /// Registration (RegisterHelper). UserManager and VersionManager are singletons reading files
    /// beside the program; each test puts in their place instances on its own temp folder, so the
    /// tests that do so share one collection and never run at the same time.
    /// </summary>
    [Collection("Licence singletons")]
    public class RegisterTests : IDisposable
    {
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "register-" + Guid.NewGuid().ToString("N"));
        private readonly object m_oldUsers;
        private readonly object m_oldVersion;
        private readonly VersionInfo m_version = new VersionInfo { Links = new Dictionary<string, string>() };

        public RegisterTests()
        {
            Directory.CreateDirectory(m_dir);

            // An empty register database with the User table as UserManager creates it.
            string db = Path.Combine(m_dir, "AndroidDataRecoveryReg.db");
            using (var connection = new SQLiteConnection("Data Source = " + db))
            {
                connection.Open();
                using var command = new SQLiteCommand("CREATE TABLE User(userID INTEGER PRIMARY KEY NOT NULL, name, code, level INTEGER, registerTime, effective BOOLEAN, limitTime INTEGER, result INTEGER, limitCount INTEGER)", connection);
                command.ExecuteNonQuery();
            }
            // No constructor runs, so the database path and an empty user list are set by hand
            // before anything reads them.
            var users = (UserManager)RuntimeHelpers.GetUninitializedObject(typeof(UserManager));
            Field(typeof(UserManager), "register_db").SetValue(users, db);
            Field(typeof(UserManager), "userInfos").SetValue(users, new List<UserInfo>());
            // Loads the current user from the still empty table before the instance is put in
            // place.
            users.GetCurrentUserInfo();
            m_oldUsers = Swap(typeof(UserManager), users);

            var version = (VersionManager)RuntimeHelpers.GetUninitializedObject(typeof(VersionManager));
            version.CurrentVersion = m_version;
            m_oldVersion = Swap(typeof(VersionManager), version);
        }

        public void Dispose()
        {
            Swap(typeof(UserManager), m_oldUsers);
            Swap(typeof(VersionManager), m_oldVersion);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(m_dir, true);
        }

        private static FieldInfo Field(Type type, string name)
        {
            // NonPublic with Instance and Static finds both the private instance fields and the
            // static instance field.
            return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        }

        private static object Swap(Type type, object instance)
        {
            FieldInfo field = Field(type, "instance");
            // The old value is returned so Dispose can put the original singleton back.
            object old = field.GetValue(null);
            field.SetValue(null, instance);
            return old;
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick a free port. After Stop nothing listens there, so a
            // request to it is refused unless another process has taken the port meanwhile.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // Calls Register and returns the callback's state, checking that the event carried the same.
        private static RegistrationState Register(string email, string code)
        {
            RegistrationState? fromCallback = null, fromEvent = null;
            RegistrationStateChangeEventHandle handler = (s, a) => fromEvent = a.State;
            RegisterHelper.GetInstance().RegistrationStateChangeEvent += handler;
            try
            {
                // The callback's state is read right after Register returns, so the helper depends
                // on the callback having run by then; Value throws if it did not.
                RegisterHelper.GetInstance().Register(email, code, state => fromCallback = state, false);
            }
            finally
            {
                RegisterHelper.GetInstance().RegistrationStateChangeEvent -= handler;
            }
            Assert.Equal(fromCallback, fromEvent);
            return fromCallback.Value;
        }

        [Fact]
        public void VerifyCode_ReportsTrialUntilAnEffectiveUserIsStored()
        {
            var states = new List<RegistrationState>();
            RegistrationStateChangeEventHandle handler = (s, a) => states.Add(a.State);
            RegisterHelper.GetInstance().MainWindowRegistrationStateChangeEvent += handler;
            try
            {
                // Nothing is stored yet, so this first check reports Trial.
                RegisterHelper.GetInstance().VerifyCode();
                UserManager.GetInstance().AddUser(new UserInfo { Name = "user@example.com", Code = "ABCD-1234", Effective = true });
                // The user list is reloaded so the second VerifyCode sees the effective user and
                // reports Registered.
                UserManager.GetInstance().GetCurrentUserInfo();
                RegisterHelper.GetInstance().VerifyCode();
            }
            finally
            {
                RegisterHelper.GetInstance().MainWindowRegistrationStateChangeEvent -= handler;
            }
            Assert.Equal(new[] { RegistrationState.Trial, RegistrationState.Registered }, states);
        }

        [Fact]
        public async Task Register_AnswerOfTheLicenceServer_IsARefusalAndStoresNothing()
        {
            // HttpListener accepts only prefixes that end in '/'.
            string url = "http://127.0.0.1:" + FreePort() + "/register/";
            m_version.Links["RegisterURL"] = url;
            using var server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            // The server answers 200: even that is no licence.
            Task<string> served = server.GetContextAsync().ContinueWith(t =>
            {
                HttpListenerContext context = t.Result;
                // The request body is read so the test can check how email and code were sent.
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                context.Response.StatusCode = 200;
                context.Response.Close();
                return context.Request.HttpMethod + " " + body;
            });

            // The server answers 200 with an empty body, and that still counts as a refusal.
            Assert.Equal(RegistrationState.RegistrationState_RegisterFail, Register("user@example.com", "ABCD-1234"));

            // The request is a POST with a form-encoded body; the '@' of the email is sent escaped
            // as %40.
            Assert.Equal("POST email=user%40example.com&code=ABCD-1234", await served);
            Assert.False(UserManager.GetInstance().IsCurrentUserEffective());
            // Nothing was stored: there is no current user at all.
            Assert.Null(UserManager.GetInstance().GetCurrentUserInfo());
        }

        [Fact]
        public void Register_NoServerAnswering_IsANetworkError()
        {
            m_version.Links["RegisterURL"] = "http://127.0.0.1:" + FreePort() + "/register/";

            // The connection is refused, and that is reported as a network error, not as a
            // refusal.
            Assert.Equal(RegistrationState.RegistrationState_NetWorkError, Register("user@example.com", "ABCD-1234"));
            Assert.False(UserManager.GetInstance().IsCurrentUserEffective());
        }

        [Fact]
        public void Register_IllFormedEmail_IsRefusedBeforeAnyRequest()
        {
            // This listener never accepts; any connection attempt would show up as Pending.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                m_version.Links["RegisterURL"] = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/register/";

                // The email has no '@', and Register refuses it with RegisterFail.
                Assert.Equal(RegistrationState.RegistrationState_RegisterFail, Register("user.example.com", "ABCD-1234"));
                // No connection reached the port, so the refusal came before any request was sent.
                Assert.False(listener.Pending());
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
