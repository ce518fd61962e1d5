/*
 * Shows a modal progress dialog and, once it is visible, writes the support file on a thread-pool
 * thread. When writing ends, the worker closes the dialog through its own UI thread. The success
 * or failure message is then shown on the parent window's thread.
 */
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using System.Threading;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.SupportFile
{
    using Jalvirio.Fdm.Common.Resources.Gui;

    public class SupportFileCreator
    {
        private readonly Form _parentWindow;
        private readonly IDatabaseService _databaseService;

        public SupportFileCreator(Form parentWindow, IDatabaseService databaseService)
        {
            _parentWindow = parentWindow;
            _databaseService = databaseService;
        }

        public void WriteSupportFile()
        {
            using (WriteSupportFileProgressDialog dialog = new WriteSupportFileProgressDialog())
            {
                WriteSupportFileProgressDialog progressDialog = dialog;
                // Work starts on Shown so the dialog's handle exists before the worker tries to
                // close it. Otherwise the IsHandleCreated check could skip Close and leave the
                // dialog open.
                dialog.Shown += delegate
                {
                    ThreadPool.QueueUserWorkItem(delegate
                    {
                        CreateSupportFile(progressDialog);
                    });
                };
                // Blocks until the worker closes the dialog; the using block then disposes it.
                dialog.ShowDialog(_parentWindow);
            }
        }

        private void CreateSupportFile(Form progressDialog)
        {
            ApplicationSupportFileWriter writer = new ApplicationSupportFileWriter(_databaseService);
            string fileName = writer.CreateFileName();
            bool isSuccessful = writer.CreateSupportFile(fileName);

            // Invoke on a form without a handle, or one already disposed, would throw, so the
            // close is skipped in those cases.
            if (progressDialog.IsHandleCreated && !progressDialog.IsDisposed)
            {
                progressDialog.Invoke(new MethodInvoker(progressDialog.Close));
            }

            // Still runs on the worker thread, which is why the result method marshals itself to
            // the UI thread.
            ShowCreateSupportFileResult(isSuccessful, fileName);
        }

        private void ShowCreateSupportFileResult(bool isSuccessful, string fileName)
        {
            // The method re-invokes itself on the parent's thread, where the second call takes the
            // else branch. Invoke keeps the worker blocked until the message box is dismissed.
            if (_parentWindow.InvokeRequired)
            {
                _parentWindow.Invoke(new MethodInvoker(() => ShowCreateSupportFileResult(isSuccessful, fileName)));
            }
            else
            {
                if (isSuccessful)
                {
                    string message = string.Format(
                            CultureInfo.InvariantCulture,
                            Resources.SupportFileSuccessfulWritten,
                            Path.GetFileName(fileName));

                    MessageBox.Show(_parentWindow, message, Resources.SupportFileCreate, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(_parentWindow, Resources.SupportFileCannotBeCreated, Resources.SupportFileCreate, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
    }
}
