namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
    using System;
    using System.IO;
    using System.Windows.Forms;

    using Jalvirio.Diagramer.Interfaces;
    using Jalvirio.Diagramer.Resources;

    using Nevron.Diagram.WinForm.Commands;

    using Properties;

    /// <summary>
    /// Class that represents open project command
    /// </summary>
    public class OpenDocumentCommand : NOpenDrawingCommand
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="controller">IController instance</param>
        public OpenDocumentCommand(IController controller)
        {
            this.Controller = controller;
        }

        #endregion
        #region Private properties

        /// <summary>
        /// The controller that the command provides UI and funtionality
        /// </summary>
        private IController Controller { get; set; }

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

        #region Events

        public event EventHandler<OpenDocumentEventArgs> OnOpenDocumentFinishedEvent;

        #endregion

        #region Methods

        private void FireOnOpenDocumentFinishedEvent(string documentPath)
        {
            if (this.OnOpenDocumentFinishedEvent != null)
            {
                this.OnOpenDocumentFinishedEvent(this, new OpenDocumentEventArgs(documentPath));
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Executes the command
        /// </summary>
        public override void Execute()
        {
            var startPath = string.IsNullOrEmpty(this.Model.LastDocumentPath) ? Environment.CurrentDirectory : this.Model.LastDocumentPath;

            OpenFileDialog fileDialog = new OpenFileDialog
                {
                    Filter = Strings.OpenDocumentFileDialogFilter,
                    Title = Strings.OpenDocumentFileDialogTitle,
                    InitialDirectory = startPath
                };

            // File was selected
            if (DialogResult.OK == fileDialog.ShowDialog() && !string.IsNullOrEmpty(fileDialog.FileName))
            {
                this.FireOnOpenDocumentFinishedEvent(fileDialog.FileName);
            }
        }

        /// <summary>
        /// Returns true if the command is enabled
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the command's text
        /// </summary>
        public override string Text
        {
            get
            {
                return Strings.MenuItemProjectOpen;
            }
        }

        #endregion
    }

    #region EventArgs

    public class OpenDocumentEventArgs : EventArgs
    {
        public OpenDocumentEventArgs(string documentPath)
        {
            this.DocumentPath = documentPath;
        }

        /// <summary>
        /// Get selected document path
        /// </summary>
        public string DocumentPath { get; private set; }
    }

    #endregion
}
