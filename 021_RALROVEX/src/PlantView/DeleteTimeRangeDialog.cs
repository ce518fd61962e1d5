/*
 * Shows a modal dialog for choosing a time period inside a plant node's range. The constructor
 * fills in localized label and button texts. Initialize must then be called with a configuration
 * or device node: it checks the node, sets the caption from the node type and name, and bounds the
 * period selector to the node's range. After the OK button closes the dialog with an OK result,
 * the caller reads the chosen period from SelectedTimeRange.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
    /// <summary>
    /// Simple dialog that allows to define a start and stop time.
    /// </summary>
    public partial class DeleteTimeRangeDialog : Form
    {
        #region Public methods

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public DeleteTimeRangeDialog()
        {
            InitializeComponent();

            // The controls exist only after InitializeComponent, so the localized texts must be
            // assigned after it.
            _infoText.Text = Resources.SharedUserInterface.Resources.Str_DeleteTimeRangeInfo;
            _cancelButton.Text = Resources.SharedUserInterface.Resources.Str_Cancel;
            _okButton.Text = Resources.SharedUserInterface.Resources.Str_Ok;
        }

        /// <summary>
        /// Initializes the dialog.
        /// </summary>
        /// <param name="selectedPlantNode">Selected plant node to be deleted.</param>
        public void Initialize(Common.Interfaces.IPlantNode selectedPlantNode)
        {
            if (selectedPlantNode == null)
            {
                throw new ArgumentNullException("selectedPlantNode");
            }
            // The range is required because it supplies both the initial period and the selector's
            // bounds below.
            if (selectedPlantNode.Range == null)
            {
                throw new ArgumentException("Selected plant node has no range!", "selectedPlantNode");
            }

            // Only configuration and device nodes are accepted. Any other node type throws before
            // the selector is touched.
            switch (selectedPlantNode.PlantNodeType)
            {
                case Interfaces.Enums.PlantNodeType.Configuration:
                    Text = string.Format(CultureInfo.InvariantCulture, Resources.SharedUserInterface.Resources.Str_DeleteDataFromConfiguration, selectedPlantNode.Name);
                    break;

                case Interfaces.Enums.PlantNodeType.Device:
                    Text = string.Format(CultureInfo.InvariantCulture, Resources.SharedUserInterface.Resources.Str_DeleteDataFromDevice, selectedPlantNode.Name);
                    break;

                default:
                    throw new ArgumentException("Not supported plant node!", "selectedPlantNode");
            }

            // The whole range is preselected, and the minimum start and maximum stop times then
            // keep the user's choice within it.
            _periodSelector.Period = selectedPlantNode.Range;

            _periodSelector.MinStartTime = selectedPlantNode.Range.StartTime;
            _periodSelector.MaxStopTime = selectedPlantNode.Range.StopTime;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Selected time range.
        /// </summary>
        public Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IPeriod SelectedTimeRange
        {
            get
            {
                // Returns the selector's current period, including any edits the user made, so it
                // should be read after the dialog returns OK.
                return _periodSelector.Period;
            }
        }

        #endregion

        #region Private members

        private void OnOkButtonClick(object sender, EventArgs e)
        {
            // Setting DialogResult before Close makes ShowDialog return OK to the caller.
            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// The dialog has been closed so we can dispose ourselves.
        /// </summary>
        /// <param name="disposing">True, when called on disposing otherwise false.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal, not from a finalizer.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #endregion
    }
}
