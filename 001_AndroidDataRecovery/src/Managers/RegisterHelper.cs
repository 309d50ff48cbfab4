using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Android_Data_Recovery.Helper;
using Peldabex.Util;

namespace Android_Data_Recovery.Managers
{
    /// <summary>
    /// 注册帮助类: reports the licence state and sends registration requests to the licence
    /// server. It never stores a user: only UserManager decides whether the program is registered.
    /// </summary>
    public class RegisterHelper
    {
        private static RegisterHelper instance;

        private static readonly object _lock = new object();

        /// <summary>
        /// Name of the LinkTable row (AndroidDataRecovery.db) that holds the licence server URL.
        /// </summary>
        private const string RegisterUrlKey = "RegisterURL";

        /// <summary>
        /// Raised by VerifyCode with a licence state.
        /// </summary>
        public event RegistrationStateChangeEventHandle MainWindowRegistrationStateChangeEvent;

        /// <summary>
        /// Raised by Register after its callback, with the same state.
        /// </summary>
        public event RegistrationStateChangeEventHandle RegistrationStateChangeEvent;

        private RegisterHelper()
        {
        }

        /// <summary>
        /// 得到单例
        /// </summary>
        /// <returns></returns>
        public static RegisterHelper GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new RegisterHelper();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// Registered when UserManager holds an effective user, Trial otherwise. Runs on the
        /// calling thread; the state goes out through MainWindowRegistrationStateChangeEvent.
        /// </summary>
        public void VerifyCode()
        {
            RegistrationState state = UserManager.GetInstance().IsCurrentUserEffective() ? RegistrationState.Registered : RegistrationState.Trial;
            RegistrationStateChangeEventHandle handler = MainWindowRegistrationStateChangeEvent;
            if (handler != null)
            {
                handler(this, new RegistrationStateChangeEventArgs(state));
            }
        }

        /// <summary>
        /// Checks the e-mail and code, then asks the licence server. An ill-formed e-mail or code
        /// and any answer of the server give RegistrationState_RegisterFail; no URL or no answer
        /// gives RegistrationState_NetWorkError. The callback gets the state first, then
        /// RegistrationStateChangeEvent is raised. All of this runs on the calling thread; the
        /// only caller passes false for isAsync and already runs on a pool thread.
        /// </summary>
        public void Register(string email, string code, Action<RegistrationState> callback, bool isAsync)
        {
            RegistrationState state;
            if (!Verify.IsEmail(email) || !Verify.IsRegistrationCode(code))
            {
                state = RegistrationState.RegistrationState_RegisterFail;
            }
            else
            {
                state = RequestLicence(email, code);
            }

            if (callback != null)
            {
                callback(state);
            }
            RegistrationStateChangeEventHandle handler = RegistrationStateChangeEvent;
            if (handler != null)
            {
                handler(this, new RegistrationStateChangeEventArgs(state));
            }
        }

        /// <summary>
        /// POSTs the e-mail and code to the URL of the RegisterURL link. No licence server that
        /// accepts a code exists, so every answer, whatever its status, counts as a refusal.
        /// </summary>
        private RegistrationState RequestLicence(string email, string code)
        {
            string url = null;
            Dictionary<string, string> links = VersionManager.GetInstance().CurrentVersion.Links;
            if (links == null || !links.TryGetValue(RegisterUrlKey, out url) || string.IsNullOrEmpty(url))
            {
                LogHelper.WriteLog("Register: no " + RegisterUrlKey + " link.");
                return RegistrationState.RegistrationState_NetWorkError;
            }

            try
            {
                byte[] body = Encoding.UTF8.GetBytes("email=" + Uri.EscapeDataString(email) + "&code=" + Uri.EscapeDataString(code));
                WebRequest request = WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = body.Length;
                request.Timeout = 10000;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                using (request.GetResponse())
                {
                }
            }
            catch (WebException ex)
            {
                if (ex.Response == null)
                {
                    LogHelper.WriteLog("Register: the licence server did not answer.", ex);
                    return RegistrationState.RegistrationState_NetWorkError;
                }
                // An error status is an answer as well.
                ex.Response.Close();
            }
            catch (Exception ex)
            {
                // A URL that cannot be requested over HTTP.
                LogHelper.WriteLog("Register: the licence server could not be reached.", ex);
                return RegistrationState.RegistrationState_NetWorkError;
            }
            return RegistrationState.RegistrationState_RegisterFail;
        }
    }
}
