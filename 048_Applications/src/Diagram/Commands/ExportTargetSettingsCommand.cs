namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
    using System;
    using System.Collections.Generic;

    using Branding;

    using Jalvirio.Diagramer.Application.Diagram.Targets;
    using Jalvirio.Diagramer.Interfaces;
    using Jalvirio.Diagramer.Resources;

    using Nevron.Diagram.WinForm;
    using Nevron.Diagram.WinForm.Commands;
    using Nevron.GraphicsCore;

    using Properties;

    /// <summary>
    /// Command used to export target settings
    /// </summary>
    public class ExportTargetSettingsCommand : NImageExportCommand, IUpdateDocumentCommand
    {
        #region Fields

        /// <summary>
        /// Temporary image list for the export command
        /// </summary>
        private readonly NCustomImageList imageList = new NCustomImageList(Brandix.TargetNodeExport, new NSize(16, 16));

        #endregion

        #region Events

        /// <summary>
        /// Event definition that is called when the target settings export has finished
        /// </summary>
        public event EventHandler<TargetSettingsExportEventArgs> OnTargetSettingsExportFinishedEvent;

        #endregion

        #region Constructor

        /// <summary>
        /// Default Command Constructor
        /// </summary>
        /// <param name="controller">Controller for the command</param>
        /// <param name="document">Drawing document content</param>
        /// <param name="drawingView">The drawing view</param>
        public ExportTargetSettingsCommand(IController controller, DrawingDocument document, DrawingView drawingView)
        {
            this.Helper = new TargetSettingsCommandHelper(document, drawingView);
            this.Controller = controller as Controller;
        }
        #endregion

        #region Declarations

        /// <summary>
        /// Update target side settings
        /// </summary>
        /// <param name="document">Document instance</param>
        public void UpdateDocument(object document)
        {
            this.Helper.UpdateDocument(document);
        }


        #endregion

        #region Properties

        private TargetSettingsCommandHelper Helper { get; set; }

        /// <summary>
        /// The controller that the command provides UI and funtionality
        /// </summary>
        private Controller Controller { get; set; }

        #endregion

        #region Private properties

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

        #region Firing events

        private void FireOnTargetSettingsExportedFinishedEvent(DrawingDocument document, string exportPath, string settingsPath, string imagePath, bool succeeded)
        {
            if (this.OnTargetSettingsExportFinishedEvent != null)
            {
                this.OnTargetSettingsExportFinishedEvent(this, new TargetSettingsExportEventArgs(document, exportPath, settingsPath, imagePath, succeeded));
            }
        }
        #endregion

        #endregion

        #region ICommand impl.

        /// <summary>
        /// Executes the command
        /// </summary>
        public override void Execute()
        {
            // Get folder path
            string path = this.Helper.GetDirectoryExplorer(this.Model.ExportFilePath, Strings.TargetSettingsExportBrowserDialogTitle);

            // Wasn't folder path selected
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // Updating export path
            this.Model.ExportFilePath = path;

            // Overall it is succeeded
            bool overallSucceeded = true;

            // Getting all target nodes
            List<INode> targetNodes = this.Helper.Document.GetAllTargetNodes();

            // Access instance
            TargetBaseSettingsAccess targetSettingAccess = new TargetBaseSettingsAccess(this.Controller.Target, targetNodes);

            // Returns settings file path
            string settingsFileName = targetSettingAccess.Export(path);

            // Whether failed settings export
            if (string.IsNullOrEmpty(settingsFileName))
            {
                overallSucceeded = false;
            }

            // Returns image file path
            string imageFilePath = targetSettingAccess.GetImageFilePath(path);

            // Whether failed image name selection
            if (string.IsNullOrEmpty(imageFilePath))
            {
                overallSucceeded = false;
            }

            // Failed export Nevron background image
            if (this.Helper.View.IsBackgroundExportable() && !this.Helper.View.ExportBackground(imageFilePath, this.Controller.Target.ColorPalette))
            {
                overallSucceeded = false;
            }

            // Event firing
            this.FireOnTargetSettingsExportedFinishedEvent(this.Helper.Document, this.Model.ExportFilePath, settingsFileName, imageFilePath, overallSucceeded);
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
                return Resources.Strings.TargetSettingsExportMenuName;
            }
        }

        /// <summary>
        /// Returns the command's tooltip text
        /// </summary>
        public override string TooltipText
        {
            get
            {
                return this.Text;
            }
        }

        /// <summary>
        /// Returns as an output parameter a NCustomImageList object that contains the command's image and an integer image index in that list.
        /// </summary>
        /// <param name="images">NCustomImageList object that contains the command's image</param>
        /// <param name="imageIndex">Integer image index in that list</param>
        /// <returns>Whether successfully</returns>
        public override bool GetImageInfo(out NCustomImageList images, out int imageIndex)
        {
            images = this.imageList;
            imageIndex = 0;
            return true;
        }

        /// <summary>
        /// Update document
        /// </summary>
        /// <param name="document">Document instance</param>
        public void UpdateDocument(DrawingDocument document)
        {
            this.Helper.UpdateDocument(document);
        }
        #endregion
    }

    #region Event argument classes

    public class TargetSettingsExportEventArgs : EventArgs
    {
        public TargetSettingsExportEventArgs(DrawingDocument document, string exportPath, string settingsPath, string imagePath, bool succeeded)
        {
            this.Document = document;
            this.ExportPath = exportPath;
            this.SettingsPath = settingsPath;
            this.ImagePath = imagePath;
            this.HasSuccessfullyExported = succeeded;
        }

        public bool HasSuccessfullyExported { get; private set; }

        public string ImagePath { get; private set; }

        public string SettingsPath { get; private set; }

        public string ExportPath { get; private set; }

        public DrawingDocument Document { get; private set; }
    }

    #endregion
}
