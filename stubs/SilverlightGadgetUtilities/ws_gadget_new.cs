// Stand-in for the ws_sidebargadgetssl_new web service and its generated client: the server's work is done in the
// process on its data file, a line "version=X.Y.Z" and a line "USER=PASS" for each account; without that file the
// service is unreachable. Replies reach the page through the Dispatcher, as the real client's do.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;

namespace SilverlightGadgetUtilities.ws_gadget_new
{
    public class ws_sidebargadgetssl_newSoapClient
    {
        static string DataFile => IsolatedStorageSettings.FileOf("ws_sidebargadgetssl_new.txt");

        public ClientChannel InnerChannel { get; } = new ClientChannel();

        public event EventHandler<versionCompletedEventArgs> versionCompleted;
        public event EventHandler<change_userCompletedEventArgs> change_userCompleted;

        public void versionAsync()
        {
            Reply(() => Read().GetValueOrDefault("version"), (version, error) => versionCompleted?.Invoke(this, new versionCompletedEventArgs(version,
                version == null ? new RESULT_STRUCTURE { DESCRICAO = "Versão não publicada" } : new RESULT_STRUCTURE { VALOR = 1 }, error)));
        }

        public void change_userAsync(LOGIN_STRUCTURE model, User user)
        {
            Reply(() =>
            {
                var data = Read();
                if (data.GetValueOrDefault(model.USER) != model.PASS) return new RESULT_STRUCTURE { DESCRICAO = "Utilizador ou password errados" };
                data[model.USER] = user.Password;
                File.WriteAllLines(DataFile, data.Select(line => line.Key + "=" + line.Value));
                return new RESULT_STRUCTURE { VALOR = 1 };
            }, (result, error) => change_userCompleted?.Invoke(this, new change_userCompletedEventArgs(result, error)));
        }

        static Dictionary<string, string> Read()
        {
            return File.ReadAllLines(DataFile).Where(line => line.Contains('=')).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]);
        }

        /// <summary>
        /// Only an IOException, such as a missing data file, comes back as Error; any other
        /// exception is thrown from the queued work, where the generated client would report it in
        /// Error.
        /// </summary>
        void Reply<T>(Func<T> work, Action<T, Exception> completed)
        {
            Application.Current.RootVisual.Dispatcher.BeginInvoke(() =>
            {
                T result = default;
                Exception error = null;
                try { result = work(); }
                catch (IOException e)
                {
                    error = e;
                    InnerChannel.RaiseFaulted();
                }
                completed(result, error);
            });
        }
    }

    public class ClientChannel
    {
        /// <summary>
        /// Stored but never applied here; in the real client it bounds how long a call may take
        /// before it fails with a timeout.
        /// </summary>
        public TimeSpan OperationTimeout { get; set; }

        public event EventHandler Faulted;

        internal void RaiseFaulted() { Faulted?.Invoke(this, EventArgs.Empty); }
    }

    public class LOGIN_STRUCTURE
    {
        public string USER { get; set; }
        public string PASS { get; set; }
    }

    public class User
    {
        public string Password { get; set; }
    }

    public class RESULT_STRUCTURE
    {
        public int VALOR { get; set; }
        public string DESCRICAO { get; set; }
    }

    public class versionCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly string result;
        readonly RESULT_STRUCTURE output;

        internal versionCompletedEventArgs(string result, RESULT_STRUCTURE output, Exception error) : base(error, false, null)
        {
            this.result = result;
            this.output = output;
        }

        public string Result { get { RaiseExceptionIfNecessary(); return result; } }
        public RESULT_STRUCTURE OutPut { get { RaiseExceptionIfNecessary(); return output; } }
    }

    public class change_userCompletedEventArgs : AsyncCompletedEventArgs
    {
        readonly RESULT_STRUCTURE result;

        internal change_userCompletedEventArgs(RESULT_STRUCTURE result, Exception error) : base(error, false, null)
        {
            this.result = result;
        }

        public RESULT_STRUCTURE Result { get { RaiseExceptionIfNecessary(); return result; } }
    }
}
