/*
 * Builds the shared environment for every test in the "kiosk" collection: a temporary device
 * folder, a copy of the service data, environment variables that point the program's ping target
 * and HTTP proxy at the local TeltadorServer, and one STA thread running a message loop for all
 * forms. Tests use Ui to run code on that thread, and Call, Field and Text to reach handlers,
 * fields and controls by name through reflection. Reset and StartKiosk return the files, the
 * service and the program's static fields to a first-run state. A WinForms timer on the UI thread
 * answers any visible Confirm dialog from ConfirmAnswer.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DalviTix.Model;
using DalviTix.View;
using Teltador;
using Xunit;

namespace DalviTix.Tests
{
    /// <summary>
    /// The empty class only links the "kiosk" name to the Kiosk fixture, so xUnit creates one Kiosk
    /// for the collection and disposes it after the last test.
    /// </summary>
    [CollectionDefinition("kiosk")]
    public class KioskCollection : ICollectionFixture<Kiosk>
    {
    }

    /// <summary>
    /// What the README's start command sets up, for the tests: the ping target and the
    /// service's proxy at 127.0.0.1, the teltador stand-in (on a copy of its data file),
    /// a device folder, and one UI thread on which the program's forms live.
    /// </summary>
    public class Kiosk : IDisposable
    {
        /// <summary>
        /// The server listens on this port, and http_proxy is built from the same value, so the two
        /// cannot drift apart.
        /// </summary>
        public const int Port = 18089;
        public static readonly string Bin = Path.GetDirectoryName(typeof(Kiosk).Assembly.Location);
        /// <summary>
        /// A new GUID per fixture gives each run its own device folder under the temp path.
        /// </summary>
        public readonly string Device = Path.Combine(Path.GetTempPath(), "dalvitix-device-" + Guid.NewGuid().ToString("N"));
        public readonly string DataFile;
        public readonly string Outbox;
        public readonly string StateFile;
        /// <summary>
        /// StartService replaces this, so callers must read it again after a Reset.
        /// </summary>
        public TeltadorServer Service;

        /// <summary>How the test answers the Confirm dialog: true Continuar, false Cancelar.</summary>
        public bool ConfirmAnswer = true;

        /// <summary>
        /// A control created on the UI thread; calling Invoke on it moves work onto that thread.
        /// </summary>
        private readonly Control invoker;
        /// <summary>
        /// Receives everything written to Console, which is how ServiceLog sees the server's calls;
        /// Reset empties it.
        /// </summary>
        private readonly StringWriter serviceLog = new StringWriter();

        public Kiosk()
        {
            Directory.CreateDirectory(Device);
            // The data, outbox and state files sit beside the device folder, not inside it, so
            // Reset's clearing of the folder keeps them; for a folder named dalvitix-device-abc,
            // the data file is dalvitix-device-abc-teltador.xml in the temp path.
            DataFile = Path.Combine(Device, "..", Path.GetFileName(Device) + "-teltador.xml");
            Outbox = Path.Combine(Device, "..", Path.GetFileName(Device) + "-outbox.txt");
            StateFile = Path.Combine(Device, "..", Path.GetFileName(Device) + "-state.xml");
            // The service works on a copy, so the teltador.xml beside the binaries stays unchanged
            // across runs.
            File.Copy(Path.Combine(Bin, "teltador.xml"), DataFile, true);
            Environment.SetEnvironmentVariable("DALVITIX_PING_HOST", "127.0.0.1");
            Environment.SetEnvironmentVariable("DALVITIX_DEVICE", Device);
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Port);
            // The synchronized wrapper lets several threads write to the log at once.
            Console.SetOut(TextWriter.Synchronized(serviceLog));
            StartService();

            // The constructor waits on this event so that invoker is not read before the UI thread
            // has created its control.
            ManualResetEvent ready = new ManualResetEvent(false);
            Control created = null;
            Thread ui = new Thread(delegate()
            {
                created = new Control();
                // CreateControl forces the window handle to exist, and Invoke needs that handle
                // before it can move calls onto this thread.
                created.CreateControl();
                // The Forms timer ticks on this thread every 50 ms, and a modal Confirm dialog's
                // own message loop still dispatches those ticks, so AnswerConfirm runs while the
                // test is blocked inside Invoke.
                System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 50 };
                answer.Tick += delegate { AnswerConfirm(); };
                answer.Start();
                ready.Set();
                // Application.Run with no form keeps the message loop alive for the fixture's
                // lifetime, and IsBackground lets the process exit without ending the loop.
                Application.Run();
            });
            // WinForms controls and their message loop need a single-threaded apartment.
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            ready.WaitOne();
            invoker = created;
        }

        public void StartService()
        {
            Service = new TeltadorServer(Port, DataFile, Outbox, StateFile);
            Service.Start();
        }

        public void Dispose()
        {
            // Only the server is stopped; the UI thread is a background thread and ends with the
            // process.
            Service.Stop();
        }

        private void AnswerConfirm()
        {
            // Only a visible Confirm is answered, and with no such dialog a tick does nothing.
            Confirm dialog = Application.OpenForms.OfType<Confirm>().FirstOrDefault(f => f.Visible);
            if (dialog != null)
                Call(dialog, ConfirmAnswer ? "ConfirmOption_Click" : "CancelOption_Click", dialog, EventArgs.Empty);
        }

        /// <summary>Runs on the UI thread, where the program's forms live.</summary>
        public void Ui(Action action)
        {
            Exception error = null;
            // Invoke blocks until the delegate has finished on the UI thread. The exception is
            // caught there and rethrown here, wrapped with the original as its inner exception, so
            // a failure inside surfaces in the test rather than on the message loop.
            invoker.Invoke((MethodInvoker)delegate
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            if (error != null)
                throw new Exception(error.Message, error);
        }

        public T Ui<T>(Func<T> func)
        {
            T result = default(T);
            // The result is captured through the closure, and default(T) is returned only if func
            // never assigns it, which cannot happen without an exception.
            Ui(delegate { result = func(); });
            return result;
        }

        /// <summary>A fresh machine: no data files beside the exe, an empty device, the program's statics as at start.</summary>
        public void Reset(string serial = null)
        {
            Ui(delegate
            {
                // ToArray copies the list first, because disposing a form removes it from
                // OpenForms while the list is being walked.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    form.Dispose();
            });
            // File.Delete ignores names that do not exist, so this also works when nothing was
            // written yet.
            foreach (string name in new[] { "ini.xml", "ConfigApp.xml", "Company.xml", "Payment.xml", "custom.xml", "lastchange.xml", "Register.xml", "Offers.xml", "Rooms.xml", "Tickets.xml" })
                File.Delete(Path.Combine(Bin, name));
            foreach (string file in Directory.GetFiles(Device))
                File.Delete(file);
            if (serial != null)
                File.WriteAllText(Path.Combine(Device, "serial"), serial);
            File.Copy(Path.Combine(Bin, "teltador.xml"), DataFile, true);
            // The server is stopped before its state file is deleted and then restarted, so it
            // begins from the fresh data copy with no saved state.
            Service.Stop();
            File.Delete(StateFile);
            StartService();
            // Restores the ping target, which a test may have pointed at an unreachable host.
            Environment.SetEnvironmentVariable("DALVITIX_PING_HOST", "127.0.0.1");

            // These statics survive the disposed forms, so each one is set back by hand to the
            // value a fresh start would have.
            Configuration.Custom = new CustomModel();
            Configuration.Connected = false;
            Configuration.WithRooms = 0;
            Setup.SetupFinalized = false;
            Transactions.OldPaymentObject = null;
            Transactions.CurrentPaymentObject = null;
            Transactions.CurrentOperation = OperationTypes.Nothing;
            Transactions.TransacionConfirmed = false;
            PaymentObjects.CurrentPaymentObject = null;
            Register.DataRegister = new DataSet();
            Tickets.TicketsRegister.Tables[0].Rows.Clear();
            Tickets.SelectedTicket = -1;
            Shell.isMasterCard = false;
            Shell.successMasterCard = 2;
            Shell.inactivity = 0;
            ConnectView.Connecting = false;
            ConfirmAnswer = true;
            serviceLog.GetStringBuilder().Clear();
        }

        /// <summary>The calls that the service stand-in logged since the last Reset.</summary>
        public string ServiceLog
        {
            get { return serviceLog.ToString(); }
        }

        /// <summary>The Shell as Program opens it, with its clock stopped so that the test ticks it.</summary>
        public Shell OpenShell()
        {
            return Ui(delegate
            {
                Shell shell = new Shell();
                shell.Show();
                // With the clock disabled, only Tick advances the shell, so each step happens
                // exactly when the test asks for it.
                Field<System.Windows.Forms.Timer>(shell, "oClock").Enabled = false;
                return shell;
            });
        }

        /// <summary>First run through to the main screen (serial of the rooms-off device unless given).</summary>
        public Shell StartKiosk(string serial = null)
        {
            Reset(serial);
            Shell shell = OpenShell();
            Tick(shell, 3);
            return shell;
        }

        public void Tick(Shell shell, int times = 1)
        {
            for (int i = 0; i < times; i++)
                Ui(delegate { Call(shell, "oClock_Tick", shell, EventArgs.Empty); });
        }

        public string CardFile
        {
            get { return Path.Combine(Device, "card"); }
        }

        /// <summary>Inserts a new blank card and lets the Shell read it.</summary>
        public void InsertBlankCard(Shell shell)
        {
            // An empty card file is written as the new blank card, and the next tick lets the
            // shell read it.
            File.WriteAllBytes(CardFile, new byte[0]);
            Tick(shell);
        }

        public void RemoveCard(Shell shell)
        {
            File.Delete(CardFile);
            Tick(shell);
        }

        public string Printed
        {
            get
            {
                string file = Path.Combine(Device, "printer.txt");
                // Returns an empty string instead of throwing when nothing has been printed.
                return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
            }
        }

        public static object Call(object target, string method, params object[] args)
        {
            // A Type passed as target selects a static method invoked with a null instance. The
            // first method is chosen whose name and parameter count match and whose parameter
            // types accept the arguments; a null argument matches any type. First throws when
            // nothing matches.
            Type type = target as Type ?? target.GetType();
            MethodInfo info = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .First(m => m.Name == method && m.GetParameters().Length == args.Length
                    && m.GetParameters().Select(p => p.ParameterType).Zip(args, (p, a) => a == null || p.IsInstanceOfType(a)).All(ok => ok));
            try
            {
                return info.Invoke(target is Type ? null : target, args);
            }
            catch (TargetInvocationException e)
            {
                // Unwrapping passes the handler's own exception to the caller, though the rethrow
                // resets its stack trace.
                throw e.InnerException;
            }
        }

        public static T Field<T>(object target, string name)
        {
            // GetField on the runtime type does not return private fields of base types, and a
            // missing name ends in a NullReferenceException.
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
        }

        public static string Text(Control form, string control)
        {
            // Searches all nested controls and takes the first match; indexing throws when no
            // control has that name.
            return form.Controls.Find(control, true)[0].Text;
        }
    }
}
