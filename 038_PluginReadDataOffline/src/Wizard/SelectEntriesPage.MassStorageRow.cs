using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Infragistics.Win.UltraWinGrid;

namespace Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Wizard
{
    /// <summary>
    /// Maps a <see cref="IMassStorageEntry"/> to a <see cref="AssignedDevice"/>.
    /// </summary>
    public class MassStorageRow
    {
        private readonly UltraDropDown _ultraDropDown = new UltraDropDown();

        public MassStorageRow(IMassStorageEntry massStorageEntry, System.Collections.Generic.IEnumerable<AssignedDevice> assignedDevices)
        {
            MassStorageEntry = massStorageEntry;

            _ultraDropDown.DataSource = new System.ComponentModel.BindingList<AssignedDevice>(new System.Collections.Generic.List<AssignedDevice>(assignedDevices));
            _ultraDropDown.DisplayLayout.Bands[0].Columns[0].Header.Caption = Resources.Str_Tag;
            _ultraDropDown.DisplayLayout.Bands[0].Columns[1].Header.Caption = Resources.Str_BeginTime;
            _ultraDropDown.DisplayLayout.Bands[0].Columns[2].Header.Caption = Resources.Str_EndTime;
            _ultraDropDown.DisplayLayout.PerformAutoResizeColumns(true, PerformAutoSizeType.VisibleRows);
        }

        /// <summary>
        /// Gets a drop down containing the list of plant nodes that are valid for the reading device.
        /// </summary>
        public UltraDropDown UltraDropDown
        {
            get { return _ultraDropDown; }
        }

        public IMassStorageEntry MassStorageEntry { get; private set; }
    }
}
