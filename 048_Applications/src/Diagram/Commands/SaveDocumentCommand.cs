namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    using Common;

    using Jalvirio.Diagramer.Interfaces;
    using Jalvirio.Diagramer.Resources;

    using Nevron.Diagram.WinForm.Commands;

    using Properties;

    /// <summary>
    /// Class represents save project command
    /// </summary>
    public class SaveDocumentCommand : NSaveDrawingCommand
    {
        #region Constructors

        public SaveDocumentCommand (IController controller)
        {
            this.Controller = controller as Controller;
            this.Publisher = Common.EventHandler.Instance;
        }

        #endregion

        #region Constants

        private const string NumberPattern = " ({0})";

        #endregion

        #region Events

        public event EventHandler<SaveDocumentEventArgs> OnSaveDocumentFinishedEvent;

        #endregion

        #region Private properties

        private Common.EventHandler Publisher { get; set; }

        /// <summary>
        /// The controller that the command provides UI and funtionality
        /// </summary>
        private Controller Controller { get; set; }

        /// <summary>
        /// The model of the controller
        /// </summary>
        private IModel Model
        {
            get
            {
                return this.Controller.Model;
            }
        }

        #endregion

        #region Methods

        private void FireOnSaveDocumentFinishedEvent(string filePath, bool isCanceled)
        {
            if (this.OnSaveDocumentFinishedEvent != null)
            {
                this.OnSaveDocumentFinishedEvent(this, new SaveDocumentEventArgs(filePath, isCanceled));
            }
        }

        /// <summary>
        /// Calculating firstly available file name in order to avoid overwriting. Appending number in brackets before extension
        /// </summary>
        /// <param name="documentSaveFilePath">Document save path</param>
        /// <returns>Checked document save file path</returns>
        private string NextAvailableFileName(string documentSaveFilePath)
        {
            if (!File.Exists(documentSaveFilePath))
            {
                return documentSaveFilePath;
            }

            // Inserting pattern before extension
            documentSaveFilePath = documentSaveFilePath.Insert(documentSaveFilePath.LastIndexOf(Path.GetExtension(documentSaveFilePath), StringComparison.Ordinal), NumberPattern);

            // Checking if there exists file with first number
            string tempPath = string.Format(documentSaveFilePath, 1);
            if (!File.Exists(tempPath))
            {
                return tempPath;
            }

            // Checking if there doesn't exist any file with any number in path
            int min = 1;
            int max = 2;
            while (File.Exists(string.Format(documentSaveFilePath, max)))
            {
                min = max;
                max *= 2;
            }

            // Binary search algorithm
            while (max != min + 1)
            {
                var middle = (max + min) / 2;
                if (File.Exists(string.Format(documentSaveFilePath, middle)))
                {
                    min = middle;
                }
                else
                {
                    max = middle;
                }
            }
            
            return string.Format(documentSaveFilePath, max);
        }

        #endregion

        #region ICommand impl.

        /// <summary>
        /// Executes the command
        /// </summary>
        public override void Execute()
        {
            string path = string.Empty;
            bool isCanceled = true;

            try
            {
                // Destiny path
                var contentPath = string.IsNullOrEmpty(this.Model.LastDocumentPath) && !string.IsNullOrEmpty(this.Model.ExportFilePath) ? this.Model.ExportFilePath : this.Model.LastDocumentPath;

                // Working directory
                var workDir = Environment.CurrentDirectory;

                // Initial directory
                var initDir = string.IsNullOrEmpty(contentPath) ? workDir : contentPath;

                if (!Directory.Exists(initDir))
                {
                    initDir = Path.GetDirectoryName(initDir);
                }

                initDir = string.IsNullOrEmpty(initDir) ? Environment.CurrentDirectory : initDir;

                // Create file name with name and extension
                var defaultFileName = Path.Combine(initDir, this.Controller.Target.Name + Settings.Default.DocumentFileExtension);

                // Avoiding overwriting of already  saved document
                string fileSaveName = this.NextAvailableFileName(defaultFileName);

                // Returns path of a selected file
                var defaultDocumentSaveName = Path.GetFileName(fileSaveName);

                // Checking - is file name blank
                if (string.IsNullOrEmpty(defaultDocumentSaveName))
                {
                    defaultDocumentSaveName = Strings.DefaultDocumentFileSaveName + Settings.Default.DocumentFileExtension;
                }

                // Create SaveFileDialog instance
                SaveFileDialog fileDialog = new SaveFileDialog
                    {
                        Filter = string.Format(Strings.DocumentSavePathFilter, Settings.Default.DocumentFileExtension),
                        Title = Strings.DocumentSaveDialogTitle,
                        InitialDirectory = initDir,
                        FileName = defaultDocumentSaveName
                    };

                if (DialogResult.OK == fileDialog.ShowDialog())
                {
                    path = fileDialog.FileName;

                    isCanceled = false;
                }
            }
            catch (Exception exception)
            {
                this.Publisher.Publish(this, exception, Strings.DocumentSaveFilePathFindError, ErrorCodes.ErrorInput);
            }

            this.FireOnSaveDocumentFinishedEvent(path, isCanceled);
        }

        /// <summary>
        /// Returns true if the command is enabled
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return ((DrawingView)Commander.View).Controlling != null && ((DrawingView)Commander.View).Controlling.Target != null;
            }
        }

        /// <summary>
        /// Returns the command's text
        /// </summary>
        public override string Text
        {
            get
            {
                return Strings.MenuItemProjectSave;
            }
        }

        #endregion

    }

    #region EventArgs

    public class SaveDocumentEventArgs : EventArgs
    {
        public SaveDocumentEventArgs(string filePath, bool isCanceled)
        {
            this.FilePath = filePath;
            this.Cancel = isCanceled;
        }

        public string FilePath { get; private set; }

        public bool Cancel { get; set; }
    }

    #endregion
}
