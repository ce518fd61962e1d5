/*
 * Runs the new-project flow. Execute clones the controller's current target, if there is one, and
 * seeds a global-settings dialog with that copy. Only when the dialog returns OK does it install
 * the dialog's target on the controller, create an empty drawing document using that target's
 * background image, and raise OnNewDocumentFinishedEvent carrying the document. Cancelling changes
 * nothing and raises no event.
 */
namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
    using System;

    using Jalvirio.Diagramer.Application.Diagram.Targets;
    using Jalvirio.Diagramer.Application.View.Targets;
    using Jalvirio.Diagramer.Interfaces;
    using Jalvirio.Diagramer.Resources;

    using Nevron.Diagram.WinForm.Commands;

    using Properties;
    using System.Windows.Forms;

    /// <summary>
    /// Class represents initialize(new) project command
    /// </summary>
    public class NewDocumentCommand : NNewDrawingCommand
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="controller">IController instance</param>
        public NewDocumentCommand(IController controller)
        {
            // Execute needs a Controller instance: the as cast yields null for any other
            // IController, and Controller is used without a null check.
            this.Controller = controller as Controller; 
        }

        #endregion

        #region Private properties

        /// <summary>
        /// The controller that the command provides UI and funtionality
        /// </summary>
        private Controller Controller { get; set; }
        #endregion

        #region Events

        public event EventHandler<NewDocumentEventArgs> OnNewDocumentFinishedEvent;

        #endregion

        #region Methods

        private void FireOnNewDocumentFinishedEvent(DrawingDocument document)
        {
            // Without subscribers the delegate is null, so the check avoids a
            // NullReferenceException and the new document goes unreported.
            if (this.OnNewDocumentFinishedEvent != null)
            {
                this.OnNewDocumentFinishedEvent(this, new NewDocumentEventArgs(document));
            }
        }

        #endregion

        #region Implementations

        /// <summary>
        /// Executes the command
        /// </summary>
        public override void Execute()
        {
			// Getting current target 
			TargetBase currentTarget = this.Controller.Target != null ? ((ICloneable)this.Controller.Target).Clone() as TargetBase : null;

            // The dialog edits a clone, so closing it without OK leaves the controller's live
            // target untouched.
            TargetGlobalSettingsDialog dialog = new TargetGlobalSettingsDialog(currentTarget, this.Controller.Model, true);

            if (DialogResult.OK == dialog.ShowDialog())
            {
                // The target must be installed before the next steps, because the background image
                // path below is read from this new target.
                this.Controller.Target = dialog.Target; 

                DrawingDocument document = new DrawingDocument();

                document.SetBackgroundImage(this.Controller.Target.ImageFilePath, this.Controller.View);
                this.FireOnNewDocumentFinishedEvent(document);
            }
        }

        /// <summary>
        /// Returns true if the command is enabled
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Always enabled because creating a project needs no existing target, unlike save
                // and export.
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
                return Strings.MenuItemProjectNew;
            }
        }

        /// <summary>
        /// Returns the command's tooltip text
        /// </summary>
        public override string TooltipText
        {
            get
            {
                // The tooltip reuses the menu caption.
                return Strings.MenuItemProjectNew;
            }
        }

        #endregion
    }

    #region EventArgs

    public class NewDocumentEventArgs : EventArgs
    {
        public NewDocumentEventArgs(DrawingDocument document)
        {
            this.Document = document;
        }

        /// <summary>
        /// Get or set drawing document
        /// </summary>
        public DrawingDocument Document { get; private set; }
    }

    #endregion
}
