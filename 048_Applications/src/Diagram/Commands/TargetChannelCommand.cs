namespace Jalvirio.Diagramer.Application.Diagram.Commands
{
    using Branding;

    using Jalvirio.Diagramer.Application.Diagram.Tools;
    using Jalvirio.Diagramer.Resources;

    using Nevron.Diagram.WinForm.Commands;
    using Nevron.GraphicsCore;

    /// <summary>
    /// Represents command for target area placing
    /// </summary>
    public class TargetChannelCommand : NDiagramCheckButtonCommand
    {
        #region Static

        public static readonly string CommandName = typeof(TargetChannelCommand).Name;


        #endregion

        #region Constants

        /// <summary>
        /// Command's id
        /// </summary>
        public const int CommandId = 172;

        #endregion

        #region Locals

        private readonly NCustomImageList imageList = new NCustomImageList(Brandix.device2, new NSize(16, 16));

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public TargetChannelCommand() : base((int)DiagramCategory.ToolsCreation, CommandId)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The command's text.
        /// </summary>
        public override string Text
        {
            get
            {
                return Strings.ChannelNodeCreationToolText;
            }
        }

        /// <summary>
        /// Returns true if the command is enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Return true if this command is checked.
        /// </summary>
        public override bool Checked
        {
            get
            {
                if (this.Commander == null || this.Commander.View == null || this.Commander.View.Controller == null || this.Commander.View.Controller.Tools == null)
				{
					return false;
				}

                return this.Commander.View.Controller.Tools.IsToolEnabled(TargetChannelTool.ToolName);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Executes the command
        /// </summary>
        public override void Execute()
        {
            if (this.Commander == null || this.Commander.View == null || this.Commander.View.Controller == null || this.Commander.View.Controller.Tools == null)
			{
				return;
			}

            this.Commander.View.Controller.Tools.SingleEnableTool(TargetChannelTool.ToolName);
        }

        /// <summary>
        /// Returns the command's tooltip text
        /// </summary>
        public override string TooltipText
        {
            get
            {
                return Strings.ChannelNodeCreationToolTooltip;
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
        #endregion
    }
}
