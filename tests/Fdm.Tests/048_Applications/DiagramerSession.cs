/*
 * Starts the Diagramer on an STA thread of its own, with its settings, export and import folders
 * in a fresh temp folder. A Windows Forms timer on that thread answers dialogs every 100 ms. It
 * keeps working inside modal dialogs, whose message loop still dispatches its ticks, so a command
 * that opens a dialog returns once the dialog is answered. Execute and Click invoke commands and
 * mouse handlers directly, then Pump keeps messages flowing so their effects settle. Run calls
 * Start, then the job, and always disposes the main form; it rethrows the job's exception on the
 * caller's thread.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Jalvirio.Diagramer.Application;
using Jalvirio.Diagramer.Application.Diagram;
using Jalvirio.Diagramer.Application.Model;
using Jalvirio.Diagramer.Application.View;
using Jalvirio.Diagramer.Application.View.Targets;
using Jalvirio.Diagramer.Common;
using Nevron.Diagram.WinForm.Commands;

namespace Fdm.Tests.Applications
{
    /// <summary>
    /// Starts the Diagramer as Program.Main does (settings in a temporary folder) on a UI thread of its own and
    /// answers its dialogs: the target settings with the recorder asked for, every other dialog with OK.
    /// </summary>
    internal sealed class DiagramerSession
    {
        /// <summary>
        /// Created inside Run's thread together with the session, so its ticks arrive on the UI
        /// thread and may touch the forms.
        /// </summary>
        private readonly System.Windows.Forms.Timer answerTimer = new System.Windows.Forms.Timer { Interval = 100 };

        private DiagramerSession(string directory)
        {
            Directory = directory;
            answerTimer.Tick += (s, e) => AnswerDialogs();
        }

        public string Directory { get; private set; }
        public MainForm Form { get; private set; }
        public Controller Controller { get; private set; }
        /// <summary>
        /// Index selected in the device combo box of every target settings dialog the timer
        /// answers.
        /// </summary>
        public int DeviceIndex { get; set; }
        /// <summary>
        /// Typed into a file dialog's name box when not null.
        /// </summary>
        public string FileToOpen { get; set; }

        public DrawingView View
        {
            get { return Form.View; }
        }

        public DrawingDocument Document
        {
            get { return (DrawingDocument)View.Document; }
        }

        /// <summary>Runs a job against a started Diagramer whose first drawing is for the recorder at the given list index (2 = RSG45).</summary>
        public static void Run(int deviceIndex, Action<DiagramerSession> job)
        {
            // Written on the UI thread and read after Join, which makes the write visible to the
            // calling thread.
            Exception error = null;
            var thread = new Thread(() =>
            {
                var directory = Path.Combine(Path.GetTempPath(), "diagramer-" + Guid.NewGuid().ToString("N"));
                System.IO.Directory.CreateDirectory(directory);
                var session = new DiagramerSession(directory) { DeviceIndex = deviceIndex };
                try
                {
                    session.Start();
                    job(session);
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    // The timer is stopped first so that no tick tries to answer dialogs while the
                    // form is being disposed; Form is null when Start failed before creating it.
                    session.answerTimer.Stop();
                    if (session.Form != null)
                        session.Form.Dispose();
                }
            });
            // Windows Forms controls and common dialogs need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Waits at most three minutes, then fails with a timeout instead of hanging the test
            // run.
            if (!thread.Join(TimeSpan.FromMinutes(3)))
                throw new TimeoutException("The Diagramer did not finish the job.");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        private void Start()
        {
            var modelAdapter = new ModelAdapterBase(Path.Combine(Directory, "Settings.xml"), false);
            // Load returning null, as with no settings file yet, falls back to a default
            // ViewModel.
            var model = modelAdapter.Load<ViewModel>() ?? new ViewModel();
            // Export, import and log paths all point into the session folder, where the tests look
            // for the written files.
            model.ExportFilePath = Directory;
            model.ImportFilePath = Directory;
            model.OpenPathAfterExport = false;
            model.ShowExitDialog = false;
            model.LogPath = Path.Combine(Directory, "FileLog.log");
            Form = new MainForm();
            Controller = new Controller(Form, model, modelAdapter);
            // The timer starts before Show so that a target settings dialog shown while the first
            // drawing is set up is answered with DeviceIndex. The Pump below then waits, for 20 s
            // at most, until the controller has a target.
            answerTimer.Start();
            Form.Show();
            Pump(() => Controller.Target != null);
        }

        /// <summary>Runs a command of the commander, as its menu entry does.</summary>
        public void Execute(int commandId)
        {
            var command = Commander.Commands.GetCommandFromId(commandId);
            // Throws "Expected: command N is enabled" for an unknown or disabled command id.
            Assert(command != null && command.Enabled, "command " + commandId + " is enabled");
            command.Execute();
            // Pumps 500 ms so that messages the command posted, and any dialog it opened, are
            // handled before the caller checks the result.
            Pump(null);
        }

        public NDiagramCommander Commander
        {
            get
            {
                // The commander lives only in a private field of MainForm, read here by
                // reflection; a different field name makes GetField return null and the next line
                // throw.
                var barsManager = typeof(MainForm).GetField("nDiagramCommandBarsManager", BindingFlags.Instance | BindingFlags.NonPublic);
                return ((NDiagramCommandBarsManager)barsManager.GetValue(Form)).Commander;
            }
        }

        /// <summary>Moves the mouse to a point of the drawing, presses and releases it there.</summary>
        public void Click(float x, float y)
        {
            // A move, then a press and a release at the same point, as a real click sends them;
            // the drawing tools react to the press and the release.
            Mouse("OnMouseMove", x, y, MouseButtons.None);
            Mouse("OnMouseDown", x, y, MouseButtons.Left);
            Mouse("OnMouseUp", x, y, MouseButtons.Left);
            Pump(null);
        }

        private void Mouse(string method, float x, float y, MouseButtons button)
        {
            // the view draws the drawing 10 pixels in, at 100%
            var args = new MouseEventArgs(button, button == MouseButtons.None ? 0 : 1, (int)x + 10, (int)y + 10, 0);
            // Calls Control's protected handler by reflection; Invoke dispatches virtually, so the
            // view's own overrides run.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                           .Invoke(View, new object[] { args });
        }

        /// <summary>
        /// Runs DoEvents every 20 ms. With no condition it pumps for 500 ms; with one, it pumps
        /// until the condition holds. Either way it stops after 20 s without reporting it, so
        /// callers check the outcome themselves.
        /// </summary>
        public void Pump(Func<bool> until)
        {
            var end = DateTime.Now.AddSeconds(20);
            var quietUntil = DateTime.Now.AddMilliseconds(500);
            while (DateTime.Now < end && (until == null ? DateTime.Now < quietUntil : !until()))
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private void AnswerDialogs()
        {
            // A snapshot, because answering a dialog closes it and changes OpenForms while it is
            // being enumerated.
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
            {
                // The main form and hidden forms are never answered.
                if (form == Form || !form.Visible)
                    continue;
                var settingsDialog = form as TargetGlobalSettingsDialog;
                if (settingsDialog != null)
                {
                    // Searched through all nested controls; Single throws unless exactly one
                    // control has this name. Setting DialogResult closes the modal dialog.
                    var device = (ComboBox)settingsDialog.Controls.Find("deviceTypComboBox", true).Single();
                    device.SelectedIndex = DeviceIndex;
                    settingsDialog.DialogResult = DialogResult.OK;
                    continue;
                }
                // the file dialog: its file name box is the editable combo box
                var fileName = form.Controls.OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                if (fileName != null && FileToOpen != null)
                    fileName.Text = FileToOpen;
                // Accepts a button whose DialogResult is OK, or whose text reads "OK" or "Open"
                // once the & mnemonic markers are removed.
                var ok = FindButtons(form).FirstOrDefault(b => b.DialogResult == DialogResult.OK || b.Text.Replace("&", "") == "OK" || b.Text.Replace("&", "") == "Open");
                if (ok != null)
                    ok.PerformClick();
            }
        }

        /// <summary>
        /// Depth-first, yielding each button before those nested inside it.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Button> FindButtons(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is Button)
                    yield return (Button)child;
                foreach (var button in FindButtons(child))
                    yield return button;
            }
        }

        private static void Assert(bool condition, string what)
        {
            if (!condition)
                throw new InvalidOperationException("Expected: " + what);
        }
    }
}
