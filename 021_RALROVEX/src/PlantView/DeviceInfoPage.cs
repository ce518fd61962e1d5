/*
 * Shows a device's type name, firmware version, order code, order identifier and stored
 * measurement data size on a settings page. Initialize fills the text labels at once, puts a
 * placeholder in the size label, subscribes a private event and starts a worker thread. The worker
 * sums six size queries from the measurement database layer into a field. It then raises the event
 * through the synchronization context captured in the constructor. The handler formats that field
 * into the size label. The event is raised even when the layer or device is null or a query
 * throws, so the label then shows whatever total the field holds.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Shared.Logging;
using Infragistics.Win.Misc;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
    internal partial class DeviceInfoPage : UserControl, ISettingsPageInfo
    {
        #region variables(s)

        private readonly IDevice m_device;
        private readonly IDatabaseService m_databaseService;

        /// <summary>
        /// Written only by the worker thread; read by the size handler after the worker posts its
        /// callback.
        /// </summary>
        private long m_totalSizeInByte;

        private readonly SynchronizationContext m_synchronizationContext;

        private readonly EventLogger m_logger = EventLogger.Instance;

        #endregion variables(s)

        #region constructor(s)

        public DeviceInfoPage( IDevice device, IDatabaseService databaseService )
        {
            // Captured on the constructing thread so the size handler can be marshalled back to
            // it; the plain fallback context queues posted callbacks to the thread pool instead.
            m_synchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();
            m_device = device;
            m_databaseService = databaseService;

            InitializeComponent();
        }
        #endregion constructor(s)

        #region ISettingsPageInfo Members

        bool ISettingsPageInfo.ValidateSettings()
        {
            return true;
        }

        public Control Initialize()
        {
            var deviceTypeName = TranslationHelper.GetDeviceTypeName( m_device.DeviceType, m_device.Subtype, m_device.HumanReadableDeviceName );
            // Each field falls back to "-" when its value is null or empty.
            m_name.Text = string.IsNullOrEmpty( deviceTypeName ) ? "-" : deviceTypeName;
            m_firmwareVersion.Text = string.IsNullOrEmpty( m_device.VersionNumber ) ? "-" : m_device.VersionNumber;
            m_orderCode.Text = string.IsNullOrEmpty( m_device.OrderCode ) ? "-" : m_device.OrderCode;
            m_orderIdentifier.Text = string.IsNullOrEmpty( m_device.OrderIdent ) ? "-" : m_device.OrderIdent;
            m_databaseSize.Text = Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_DetermineSize;
            // Forces an immediate repaint so the placeholder text is visible before the worker
            // starts.
            m_databaseSize.Update();
            // Must be subscribed before the thread starts, because GetTotalDeviceSize reads the
            // event once and returns without querying when it has no handler.
            TotalSizeRead += OnDeviceInfoTotalSizeRead;

            var worker = new ThreadStart( GetTotalDeviceSize );
            // The worker inherits the caller's culture and UI culture.
            var thread = new Thread( worker )
            {
                Name = "DeviceInfoPage",
                CurrentCulture = CultureInfo.CurrentCulture,
                CurrentUICulture = CultureInfo.CurrentUICulture
            };
            thread.Start();
            return this;
        }

        public void OnOK()
        {
            //databasesizeOptionsubpage do not have any information which has to be exchanged.
        }

        public void OnDialogClosed()
        {
        }

        string ISettingsPageInfo.PageName
        {
            get
            {
                return Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_DatabaseInformation;
            }
        }

        public void OnHelp()
        {
            OnlineHelp.OpenHelp( this, OnlineHelpKey.DeviceInfoDatabaseInfo );
        }
        #endregion ISettingsPageInfo Members

        #region event(s)

        /// <summary>
        /// Occurs when the size of the measurement data is determined.
        /// </summary>
        private event EventHandler<EventArgs> TotalSizeRead;

        #endregion

        private void GetTotalDeviceSize()
        {
            // Local copy, so the same handler list is used for the check and for both posts below.
            var totalSizeRead = TotalSizeRead;
            if( totalSizeRead == null )
            {
                return;
            }

            try
            {
                var measurementService = m_databaseService.MeasurementDatabaseLayer;
                if( measurementService != null && m_device != null )
                {
                    // The total is the sum of analog, digital, event, both channel report and
                    // logbook sizes, each queried separately.
                    m_totalSizeInByte = measurementService.GetAnalogValueSize( m_device );
                    m_totalSizeInByte += measurementService.GetDigitalValueSize( m_device );
                    m_totalSizeInByte += measurementService.GetEventSize( m_device );
                    m_totalSizeInByte += measurementService.GetAnalogChannelReportSize( m_device );
                    m_totalSizeInByte += measurementService.GetDigitalChannelReportSize( m_device );
                    m_totalSizeInByte += measurementService.GetLogbookSize( m_device );
                    // Returning here skips the fallback post below, so the event is raised once
                    // per run.
                    m_synchronizationContext.Post( delegate { totalSizeRead( this, EventArgs.Empty ); }, null );
                    return;
                }
            }
            catch( Exception ex )
            {
                // The failure is logged, and control falls through so the label still leaves the
                // placeholder state.
                m_logger.Error( ex );
            }

            try
            {
                // An InvalidOperationException from posting is swallowed, leaving the placeholder
                // text in place.
                m_synchronizationContext.Post( delegate { totalSizeRead( this, EventArgs.Empty ); }, null );
            }
            catch( InvalidOperationException )
            {
                //not able to set the result
            }
        }

        /// <summary>
        /// Called when [device information total size read].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnDeviceInfoTotalSizeRead( object sender, EventArgs e )
        {
            // Runs on the captured context's thread, converting the summed byte count to display
            // text.
            m_databaseSize.Text = ColumnFormatter.ConvertSizeToString( m_totalSizeInByte );
            m_databaseSize.Update();
        }
    }
}
