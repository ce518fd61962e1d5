/*
 * Two-step file dialog: the derived control's settings are shown on a small modal form with OK and
 * Cancel. Only on OK is a fresh open or save file dialog built from the FileDlg properties and
 * shown. The FileDlg properties must be set before ShowDialog, because they are copied into the
 * file dialog when it is built. MicrosoftDialog keeps that dialog so the caller can read the
 * chosen file and filter afterwards; the control owns it and disposes it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.FileDialog
{
    /// <summary>
    /// Base of the file dialogs with extra settings (PDF export, ...): the derived control holds the settings.
    /// <see cref="ShowDialog"/> first shows those settings with OK and Cancel, then the open or save file dialog
    /// (<see cref="MicrosoftDialog"/>) set up from the FileDlg properties.
    /// </summary>
    public class FileDialogControlBase : UserControl
    {
        private System.Windows.Forms.FileDialog _microsoftDialog;

        public FileDialogControlBase()
        {
            FileDlgType = FileDialogType.OpenFileDlg;
            FileDlgAddExtension = true;
            FileDlgCheckFileExists = true;
            FileDlgOkCaption = "&OK";
        }

        [DefaultValue(FileDialogType.OpenFileDlg)]
        public FileDialogType FileDlgType { get; set; }

        [DefaultValue(true)]
        public bool FileDlgAddExtension { get; set; }

        [DefaultValue(true)]
        public bool FileDlgCheckFileExists { get; set; }

        public string FileDlgFilter { get; set; }

        public string FileDlgCaption { get; set; }

        public string FileDlgFileName { get; set; }

        public string FileDlgInitialDirectory { get; set; }

        public string FileDlgDefaultExt { get; set; }

        public string FileDlgOkCaption { get; set; }

        /// <summary>
        /// The open or save file dialog of the last <see cref="ShowDialog"/>; its FileName is the chosen file.
        /// </summary>
        [Browsable(false)]
        public System.Windows.Forms.FileDialog MicrosoftDialog
        {
            // Before any ShowDialog, this builds an unshown dialog from the current properties.
            get { return _microsoftDialog ?? (_microsoftDialog = CreateMicrosoftDialog()); }
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (var settingsForm = new Form())
            {
                var ok = new Button { Text = FileDlgOkCaption, DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
                var size = Size;
                settingsForm.Text = FileDlgCaption;
                settingsForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                settingsForm.StartPosition = FormStartPosition.CenterParent;
                settingsForm.ShowInTaskbar = false;
                settingsForm.MinimizeBox = false;
                settingsForm.MaximizeBox = false;
                // The form is the control's size plus a 40 pixel strip at the bottom, where OK and
                // Cancel sit side by side, 85 pixels apart.
                settingsForm.ClientSize = new Size(size.Width, size.Height + 40);
                ok.Location = new Point(size.Width - 170, size.Height + 8);
                cancel.Location = new Point(size.Width - 85, size.Height + 8);
                // The control sits at the top left of the form, so the strip below stays free.
                Location = Point.Empty;
                settingsForm.Controls.Add(this);
                settingsForm.Controls.Add(ok);
                settingsForm.Controls.Add(cancel);
                settingsForm.AcceptButton = ok;
                settingsForm.CancelButton = cancel;

                var result = settingsForm.ShowDialog(owner);
                // The control is taken off the form before the using block disposes the form,
                // since disposing a form also disposes the controls it still holds. The control
                // can then be shown again.
                settingsForm.Controls.Remove(this);
                if (result != DialogResult.OK)
                {
                    // Cancelling or closing the settings form ends here, and no file dialog is
                    // shown.
                    return result;
                }
            }

            if (_microsoftDialog != null)
            {
                _microsoftDialog.Dispose();
            }

            // A new dialog is built each time, so property changes made since the last call take
            // effect.
            _microsoftDialog = CreateMicrosoftDialog();
            return _microsoftDialog.ShowDialog(owner);
        }

        private System.Windows.Forms.FileDialog CreateMicrosoftDialog()
        {
            System.Windows.Forms.FileDialog dialog;
            // Any type other than SaveFileDlg gives an open dialog.
            if (FileDlgType == FileDialogType.SaveFileDlg)
            {
                dialog = new SaveFileDialog();
            }
            else
            {
                dialog = new OpenFileDialog();
            }

            dialog.AddExtension = FileDlgAddExtension;
            dialog.CheckFileExists = FileDlgCheckFileExists;
            dialog.Filter = FileDlgFilter;
            dialog.Title = FileDlgCaption;
            dialog.FileName = FileDlgFileName;
            dialog.InitialDirectory = FileDlgInitialDirectory;
            dialog.DefaultExt = FileDlgDefaultExt;
            return dialog;
        }

        protected override void Dispose(bool disposing)
        {
            // Only when disposing: the file dialog is released and the field cleared, so
            // MicrosoftDialog would build a new one.
            if (disposing && _microsoftDialog != null)
            {
                _microsoftDialog.Dispose();
                _microsoftDialog = null;
            }

            base.Dispose(disposing);
        }
    }
}
