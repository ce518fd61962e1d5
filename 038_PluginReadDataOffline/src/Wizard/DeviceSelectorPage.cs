/*
 * Lists the device records found by browsing mass storage files in the background and lets the
 * user tick which ones to import, optionally mapping each to an existing or a new device. On
 * forward activation the page saves the path to the file history, subscribes to the browser's
 * result event, starts the browse and binds an empty table. When results arrive,
 * OnDeviceRecordInfoBrowsed builds the row model in the shared wizard state, fills the grid from
 * it and ticks every row. Grid rows and model rows are linked only through the hidden ID column,
 * which holds the model index. Deactivate turns the ticked rows and their assignments into the
 * selected entries, period and delete flag in the wizard state, then unsubscribes.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Devices;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Fdm.Common.SharedUserInterfaces.WarningsDialog;
using Jalvirio.Shared.Logging;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using System.Linq;

#endregion

namespace Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Wizard
{
   /// <summary>
   /// Wizard page that lists the device records found in the mass storage files and lets
   /// the user select the records to import.
   /// </summary>
   [ToolboxItem(false)]
   internal class DeviceSelectorPage : UserControl, IWizardPage
   {
      #region Constants

      /// <summary>
      /// Column keys shared by CreateBindingTableSchema, InitializeGridBinding and every cell
      /// lookup below; renaming one means changing it in all of those places together.
      /// </summary>
      private const string StatusKey = "Status";
      private const string TagKey = "Tag";
      private const string SelectedKey = "Selected";
      private const string DeviceTypeKey = "DeviceType";
      private const string BeginDateOrTimeKey = "BeginDateOrTime";
      private const string EndDateOrTimeKey = "EndDateOrTime";
      private const string VersionKey = "Version";
      private const string SerialNumberKey = "SerialNumber";
      private const string IdKey = "ID";
      private const string FileSizeKey = "FileSize";
      /// <summary>
      /// This column stores the AssignedDevice object itself, and its cells get the row's drop-down
      /// as their value list in OnDeviceViewInitializeRow.
      /// </summary>
      private const string AssignedDeviceKey = "AssignedDevice";

      #endregion

      #region Members

      /// <summary>
      /// Handed to the wizard through ToolBarItems; nothing in this class adds to it.
      /// </summary>
      private readonly IToolBarItemCollection _toolBarItems = new ToolBarItemCollection();
      /// <summary>
      /// Shared wizard state: the path and the row model are read from it, and the selection result
      /// is written back to it in Deactivate.
      /// </summary>
      private readonly ReadDataWizardState _readDataState;
      private readonly IOptionService _optionService;
      private readonly IDeviceAccessService _deviceAccessService;
      private readonly IAuditTrailService _auditTrailService;
      private readonly ITopologyService _topologyService;
      /// <summary>
      /// Captured once in the constructor; OnDeviceViewInitializeRow checks each record's device
      /// type against it.
      /// </summary>
      private readonly LicenseType _currentLicense;
      private readonly IAccessControlService _accessControlService;
      private readonly EventLogger _logger = EventLogger.Instance;

      /// <summary>
      /// Span from the earliest start to the latest stop of all listed records, rebuilt by
      /// FillTableWithDevices; it stays null when no records were found, and then Deactivate leaves
      /// the state's period untouched.
      /// </summary>
      private IPeriod _maximumPeriod;

      private IContainer components = null;
      private System.Windows.Forms.GroupBox groupBox1;
      private UltraButton m_SelectAll;
      private UltraButton m_UnselectAll;
      private UltraCheckEditor m_DeleteFiles;
      private UltraGrid m_DeviceView;
      private UltraLabel m_browseLabel;
      private UltraCheckEditor _deviceAssignmentCheckEditor;

      #endregion

      #region Constructors and Destructors

      public DeviceSelectorPage(ReadDataWizardState readDataState, IOptionService optionService, IDeviceAccessService deviceAccessService, IAccessControlService accessControlService, IAuditTrailService auditTrailService, ITopologyService topologyService)
      {
         InitializeComponent();

         groupBox1.Text = Resources.Str_Devices;
         m_browseLabel.Text = Resources.Str_BrowseFiles;
         m_DeleteFiles.Text = Resources.Str_DeleteFilesAfterImport;
         m_SelectAll.Text = Resources.Str_SelectAll;
         m_UnselectAll.Text = Resources.Str_UnselectAll;
         _deviceAssignmentCheckEditor.Text = Resources.ShowDeviceAssignmentColumn;

         _readDataState = readDataState;
         _optionService = optionService;
         _deviceAccessService = deviceAccessService;
         _auditTrailService = auditTrailService;
         _topologyService = topologyService;
         _accessControlService = accessControlService;

         // Named appearances registered on the grid layout so that OnDeviceViewInitializeRow can
         // fetch them by key; these key strings must match the ones used there.
         Infragistics.Win.Appearance appearanceNew = m_DeviceView.DisplayLayout.Appearances.Add("newdevice");
         appearanceNew.ImageBackground = Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Properties.Resources.newdevice;

         Infragistics.Win.Appearance appearanceExisting = m_DeviceView.DisplayLayout.Appearances.Add("existingdevice");
         appearanceExisting.ImageBackground = Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Properties.Resources.existingdevice;

         Infragistics.Win.Appearance appearanceConflict = m_DeviceView.DisplayLayout.Appearances.Add("conflict");
         appearanceConflict.ImageBackground = Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Properties.Resources.conflict;

         Infragistics.Win.Appearance appearanceEmpty = m_DeviceView.DisplayLayout.Appearances.Add("empty");
         appearanceEmpty.ImageBackground = Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Properties.Resources.conflict;

         // Greys out a whole row whose device type the current license gives no access to.
         Infragistics.Win.Appearance appearanceDisabled = m_DeviceView.DisplayLayout.Appearances.Add("disabled");
         appearanceDisabled.ForeColor = System.Drawing.Color.Gray;

         // Read through the access control service passed in, after all services have been stored.
         _currentLicense = accessControlService.Licensing.CurrentLicense;
      }

      #endregion

      /// <summary>
      /// Raised with a flag that is true when at least one row is ticked, after tick changes and
      /// after browse results arrive.
      /// </summary>
      public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

      #region IWizardPage Members

      public IToolBarItemCollection ToolBarItems
      {
         get { return _toolBarItems; }
      }

      public string HeaderString
      {
         get { return Resources.Str_SelectDevices; }
      }

      public UserControl Page
      {
         get { return this; }
      }

      /// <summary>
      /// Always true; whether the user can move on is reported through PageStateChanged instead.
      /// </summary>
      public bool IsValid
      {
         get { return true; }
      }

      public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
      {
         // Only forward navigation with a path restarts the browse; returning from a later page
         // keeps the current grid, ticks and assignments.
         if (forward && !String.IsNullOrEmpty(_readDataState.Path))
         {
            _optionService.AddToReadOffLineFileHistory(_readDataState.Path);
            _optionService.Save();

            // Subscribed before BeginBrowse so a result raised early is not missed; Deactivate
            // removes this handler, so each forward activation adds exactly one subscription.
            _deviceAccessService.MassStorageBrowser.DeviceRecordInfoBrowsed += OnDeviceRecordInfoBrowsed;

            // Empties the model first so that indices from an earlier browse cannot be used before
            // the new results arrive.
            _readDataState.SetMassStorageRows(new List<MassStorageRow>());

            m_browseLabel.Visible = true;

            // Start browse the mass storage device asychronously.
            _deviceAccessService.MassStorageBrowser.BeginBrowse(_readDataState.Path);

            // A new empty table replaces the old one; InitializeGridBinding has to run after
            // binding because it looks up band columns by key, and those exist only once the data
            // source is set.
            m_DeviceView.DataSource = CreateBindingTableSchema();
            InitializeGridBinding();
         }

         // Checked on every activation: when user administration is on and settings exist, the
         // assignment checkbox is hidden if Fda21Enabled is set, otherwise its visibility is left
         // as it was.
         IUserAdminSettings userAdminSettings = _accessControlService.UserAdministrationSettings;
         if (_accessControlService.IsUserAdministrationEnabled && userAdminSettings != null)
         {
            _deviceAssignmentCheckEditor.Visible = !userAdminSettings.Fda21Enabled;
         }
      }

      public void Deactivate()
      {
         // Ticked rows are collected in grid display order, which can differ from model order
         // after a header sort.
         List<IMassStorageEntry> selectedEntries = new List<IMassStorageEntry>();
         List<AssignedDevice> assignedDevicesToReUse = new List<AssignedDevice>();
         foreach (UltraGridRow row in m_DeviceView.Rows)
         {
            if ((Boolean)row.Cells[SelectedKey].Value)
            {
               // ID holds the model index stored by FillTableWithDevices as a string, so it is
               // parsed rather than taken from the row's position.
               Int32 index = Convert.ToInt32(row.Cells[IdKey].Value, System.Globalization.CultureInfo.InvariantCulture);
               IMassStorageEntry storageEntry = _readDataState.MassStorageRows[index].MassStorageEntry;

               AssignedDevice assignedDevice = row.Cells[AssignedDeviceKey].Value as AssignedDevice;
               // Assignments are applied only while the assignment column is switched on;
               // otherwise the entry keeps its existing conflict settings.
               if (assignedDevice != null && _deviceAssignmentCheckEditor.Checked)
               {
                  if (assignedDevice.AssignedType == AssignedDeviceType.NewDevice)
                  {
                     // The first ticked row that carries a given new-device assignment reuses it
                     // under the typed name; any later row carrying the same assignment is forced
                     // to create a device. For example, three ticked rows sharing one assignment
                     // give ReUseExisting, Create, Create.
                     if (!assignedDevicesToReUse.Contains(assignedDevice))
                     {
                        storageEntry.ResolveDuplicateDeviceConflict = DuplicateDeviceBehavior.ReUseExisting;
                        storageEntry.Tag = assignedDevice.PlantNodeName;
                        assignedDevicesToReUse.Add(assignedDevice);
                     }
                     else  // prevent re-using the assigned device twice, this is very important.
                     {
                        storageEntry.ResolveDuplicateDeviceConflict = DuplicateDeviceBehavior.Create;
                        storageEntry.ExistingDeviceDatabaseId = null;
                     }
                  }
                  else
                  {
                     // An existing-device choice links the entry to that device's database id; the
                     // conflict behavior is left as it is.
                     storageEntry.ExistingDeviceDatabaseId = assignedDevice.Device.DatabaseId;
                  }
               }

               selectedEntries.Add(storageEntry);
            }
         }

         _readDataState.SetSelectedMassStorageEntries(selectedEntries);
         if (_maximumPeriod != null)
         {
            // A new Period is built so the state does not share the object this page widens in
            // place in FillTableWithDevices.
            _readDataState.SelectedPeriod = new Period(_maximumPeriod.StartTime, _maximumPeriod.StopTime);
         }
         _readDataState.DeleteFilesAfterImport = m_DeleteFiles.Checked;

         // If the user wants to move to the preceding page, we have to restart the browsing again
         _deviceAccessService.MassStorageBrowser.DeviceRecordInfoBrowsed -= OnDeviceRecordInfoBrowsed;
      }

      #endregion

      #region Methods

      /// <summary>
      /// Builds the unbound table whose column order is the grid's default column order; if
      /// building fails the table is disposed before the exception is rethrown.
      /// </summary>
      private static DataTable CreateBindingTableSchema()
      {
         DataTable bindingTable = new DataTable("Devices");

         try
         {
            bindingTable.Locale = System.Globalization.CultureInfo.InvariantCulture;
            DataColumnCollection columns = bindingTable.Columns;

            columns.Add(SelectedKey, typeof(Boolean));
            columns.Add(StatusKey, typeof(MassStorageStatus));
            // Columns added without a type are string columns, including Tag, DeviceType, Version,
            // SerialNumber and ID.
            columns.Add(TagKey);
            columns.Add(AssignedDeviceKey, typeof(AssignedDevice));
            columns.Add(DeviceTypeKey);
            columns.Add(BeginDateOrTimeKey, typeof(DateTime));
            columns.Add(EndDateOrTimeKey, typeof(DateTime));
            columns.Add(FileSizeKey, typeof(FileSizeInfo));
            columns.Add(VersionKey);
            columns.Add(SerialNumberKey);
            columns.Add(IdKey);

            return bindingTable;
         }
         catch
         {
            bindingTable.Dispose();
            throw;
         }
      }

      /// <summary>
      /// Rebuilds all grid rows from the model in model order, writing each model index into ID and
      /// widening _maximumPeriod. For example, records 10:00–11:00 and 09:30–10:30 give
      /// 09:30–11:00.
      /// </summary>
      private void FillTableWithDevices()
      {
         _maximumPeriod = null;

         // Relies on the data source being the DataTable bound in Activate.
         DataTable bindingTable = (DataTable)m_DeviceView.DataSource;
         bindingTable.Rows.Clear();

         for (int index = 0; index < _readDataState.MassStorageRows.Count; index++)
         {
            MassStorageRow massStorageRow = _readDataState.MassStorageRows[index];
            IMassStorageEntry deviceRecordInfo = massStorageRow.MassStorageEntry;

            DataRow dataRow = bindingTable.NewRow();
            // Rows start unticked; OnDeviceRecordInfoBrowsed ticks them after the fill.
            dataRow[SelectedKey] = false;
            dataRow[StatusKey] = deviceRecordInfo.Status;
            dataRow[TagKey] = deviceRecordInfo.Tag;
            dataRow[DeviceTypeKey] = Jalvirio.Fdm.Common.BusinessEntities.Helper.TranslationHelper.GetDeviceTypeName(deviceRecordInfo.DeviceType,
                                                                                deviceRecordInfo.SubDeviceType,
                                                                                deviceRecordInfo.HumanReadableName);
            dataRow[BeginDateOrTimeKey] = deviceRecordInfo.StartTime;
            dataRow[EndDateOrTimeKey] = deviceRecordInfo.StopTime;
            dataRow[FileSizeKey] = DetermineFileSize(deviceRecordInfo);
            dataRow[VersionKey] = deviceRecordInfo.Version;
            dataRow[SerialNumberKey] = deviceRecordInfo.SerialNumber;
            dataRow[IdKey] = index;
            // The initial assignment is the first row of this record's drop-down list.
            dataRow[AssignedDeviceKey] = massStorageRow.UltraDropDown.Rows[0].ListObject;

            bindingTable.Rows.Add(dataRow);

            // The first record's Period becomes _maximumPeriod itself and is then widened in place
            // by later records.
            IPeriod period = new Period(deviceRecordInfo.StartTime, deviceRecordInfo.StopTime);
            if (_maximumPeriod == null)
            {
               _maximumPeriod = period;
            }
            else
            {
               if (period.StartTime < _maximumPeriod.StartTime)
               {
                  _maximumPeriod.StartTime = period.StartTime;
               }

               if (_maximumPeriod.StopTime < period.StopTime)
               {
                  _maximumPeriod.StopTime = period.StopTime;
               }
            }
         }

         // Column widths are recomputed from the visible rows after the new data is in.
         m_DeviceView.DisplayLayout.Bands[0].PerformAutoResizeColumns(false, PerformAutoSizeType.VisibleRows);
      }

      /// <summary>
      /// Builds the row model: for each browsed entry, the candidate assignments are its existing
      /// devices that have a topology node, added from the last to the first; if there are none, a
      /// single new-device candidate named after the entry's tag and spanning its start and stop
      /// times is used. The whole model list is replaced at the end.
      /// </summary>
      private void UpdateModel(IList<IMassStorageEntry> entries)
      {
         List<MassStorageRow> rows = new List<MassStorageRow>();
         foreach (IMassStorageEntry massStorageEntry in entries)
         {
            var assignedDevices = new List<AssignedDevice>();

            if (massStorageEntry.ExistingDevices.Count > 0)
            {
               for (int i = massStorageEntry.ExistingDevices.Count - 1; i >= 0; i--)
               {
                  var existingDevice = massStorageEntry.ExistingDevices[i];
                  var plantNode = _topologyService.GetDeviceNode(existingDevice);
                  // Existing devices with no node in the topology are skipped; if all are skipped,
                  // the entry falls back to the new-device candidate.
                  if (plantNode != null)
                  {
                     var assignedDevice = AssignedDevice.CreateExistingDevice(existingDevice, plantNode.Name, plantNode.Range);
                     assignedDevices.Add(assignedDevice);
                  }
               }
            }

            if (assignedDevices.Count == 0)
            {
               AssignedDevice assignedDevice = AssignedDevice.CreateNewDevice(massStorageEntry.Tag, new Period(massStorageEntry.StartTime, massStorageEntry.StopTime));
               assignedDevices.Add(assignedDevice);
            }

            MassStorageRow massStorageRow = new MassStorageRow(massStorageEntry, assignedDevices);
            rows.Add(massStorageRow);
         }

         _readDataState.SetMassStorageRows(rows);
      }

      private void FirePageStateChanged()
      {
         // Copying the delegate to a local keeps it stable between the null check and the call,
         // and the selection scan runs only when someone listens.
         EventHandler<PageStateChangedEventArgs> localEvent = PageStateChanged;

         if (localEvent != null)
         {
            bool isDeviceRowSelected = IsDeviceRowSelected();

            localEvent(this, new PageStateChangedEventArgs(isDeviceRowSelected));
         }
      }

      /// <summary>
      /// Returns on the first ticked row and false for an empty grid; Selected cells always hold a
      /// boolean because every row is filled with false and the handlers only write true or false.
      /// </summary>
      private bool IsDeviceRowSelected()
      {
         foreach (UltraGridRow row in m_DeviceView.Rows)
         {
            if ((Boolean)row.Cells[SelectedKey].Value)
            {
               return true;
            }
         }
         return false;
      }

      #endregion

      #region Overloaded methods

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #endregion

      /// <summary>
      /// Configures captions, widths and navigation for each bound column; most columns select the
      /// whole row on click and are skipped by Tab, while Selected and AssignedDevice keep the
      /// layout's default click action so they can be edited.
      /// </summary>
      private void InitializeGridBinding()
      {
         UltraGridColumn selectedColumn = m_DeviceView.DisplayLayout.Bands[0].Columns[SelectedKey];
         selectedColumn.Header.Caption = String.Empty;  // avoid the checkbox next to the checkbox
         selectedColumn.Hidden = false;
         selectedColumn.Width = 30;
         selectedColumn.TabStop = false;  // avoids the navigation trough this cell

         UltraGridColumn idColumn = m_DeviceView.DisplayLayout.Bands[0].Columns[IdKey];
         idColumn.Header.Caption = IdKey;
         // ID only links a row to the model, so it is never shown.
         idColumn.Hidden = true;
         idColumn.CellClickAction = CellClickAction.RowSelect;
         idColumn.TabStop = false;  // avoids the navigation trough this cell

         UltraGridColumn statusColumn = m_DeviceView.DisplayLayout.Bands[0].Columns[StatusKey];
         statusColumn.Header.Caption = Resources.Str_Status;
         statusColumn.Hidden = false;
         statusColumn.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Image;
         statusColumn.Width = 50;
         statusColumn.CellClickAction = CellClickAction.RowSelect;
         statusColumn.TabStop = false;  // avoids the navigation trough this cell
         statusColumn.Hidden = true;  // cannot be protected, is burned-in there now

         UltraGridColumn tagColumn = m_DeviceView.DisplayLayout.Bands[0].Columns[TagKey];
         tagColumn.Header.Caption = Resources.Str_Tag;
         tagColumn.Hidden = false;
         tagColumn.CellClickAction = CellClickAction.RowSelect;
         tagColumn.TabStop = false;  // avoids the navigation trough this cell

         UltraGridColumn activeDeviceColumn = m_DeviceView.DisplayLayout.Bands[0].Columns[AssignedDeviceKey];
         activeDeviceColumn.Header.Caption = Resources.Str_AssignedDevice;
         activeDeviceColumn.MinWidth = 150;
         activeDeviceColumn.Hidden = false;
         activeDeviceColumn.TabStop = false;  // avoids the navigation trough this cell
         // Overrides the Hidden value set above, so the column shows only while the checkbox is
         // ticked; DeviceAssignmentCheckEditorOnCheckedChanged keeps it in step afterwards.
         activeDeviceColumn.Hidden = !_deviceAssignmentCheckEditor.Checked;

         UltraGridColumn deviceTypeColumn = m_DeviceView.DisplayLayout.Bands[0].Columns[DeviceTypeKey];
         deviceTypeColumn.Header.Caption = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_DeviceType;
         deviceTypeColumn.Hidden = false;
         deviceTypeColumn.Width = 100;
         deviceTypeColumn.CellClickAction = CellClickAction.RowSelect;
         deviceTypeColumn.TabStop = false;  // avoids the navigation trough this cell

         UltraGridColumn beginColumn = m_DeviceView.DisplayLayout.Bands[0].Columns[BeginDateOrTimeKey];
         beginColumn.Format = Jalvirio.Fdm.Common.BusinessEntities.Helper.DateTimeFormatter.MinuteTimestampFormat;
         beginColumn.Header.Caption = Resources.Str_BeginTime;
         beginColumn.Hidden = false;
         beginColumn.CellClickAction = CellClickAction.RowSelect;
         beginColumn.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DateTime;
         beginColumn.TabStop = false;  // avoids the navigation trough this cell

         UltraGridColumn endColumn = m_DeviceView.DisplayLayout.Bands[0].Columns[EndDateOrTimeKey];
         endColumn.Format = Jalvirio.Fdm.Common.BusinessEntities.Helper.DateTimeFormatter.MinuteTimestampFormat;
         endColumn.Header.Caption = Resources.Str_EndTime;
         endColumn.Hidden = false;
         endColumn.CellClickAction = CellClickAction.RowSelect;
         endColumn.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DateTime;
         endColumn.TabStop = false;

         UltraGridColumn fileSizeColumn = m_DeviceView.DisplayLayout.Bands[0].Columns[FileSizeKey];
         fileSizeColumn.Header.Caption = Resources.Str_FileSize;
         fileSizeColumn.Hidden = false;
         fileSizeColumn.CellClickAction = CellClickAction.RowSelect;
         fileSizeColumn.TabStop = false;  // avoids the navigation trough this cell
         // Cells show FileSizeInfo's formatted text, so sorting compares the raw byte counts
         // rather than the strings.
         fileSizeColumn.SortComparer = new FileSizeInfoComparer();

         UltraGridColumn versionColumn = m_DeviceView.DisplayLayout.Bands[0].Columns[VersionKey];
         versionColumn.Header.Caption = Resources.Str_Version;
         versionColumn.Hidden = false;
         versionColumn.CellClickAction = CellClickAction.RowSelect;
         versionColumn.TabStop = false;  // avoids the navigation trough this cell

         UltraGridColumn serialNumberColumn = m_DeviceView.DisplayLayout.Bands[0].Columns[SerialNumberKey];
         serialNumberColumn.Header.Caption = Resources.Str_SerialNumber;
         serialNumberColumn.Hidden = false;
         serialNumberColumn.CellClickAction = CellClickAction.RowSelect;
         serialNumberColumn.TabStop = false;  // avoids the navigation trough this cell
      }

      /// <summary>
      /// Wraps a byte count so the grid can display a formatted size while sorting stays numeric
      /// through FileSizeInfoComparer.
      /// </summary>
      private class FileSizeInfo
      {
         public FileSizeInfo(long fileSize)
         {
            FileSize = fileSize;
         }

         public long FileSize { get; private set; }

         public override string ToString()
         {
            return Jalvirio.Fdm.Common.BusinessEntities.Helper.ColumnFormatter.ConvertSizeToString(FileSize);
         }
      }

      private class FileSizeInfoComparer : System.Collections.IComparer
      {
         /// <summary>
         /// The grid passes cells rather than values; both values are cast to FileSizeInfo, which
         /// FillTableWithDevices stores in every row.
         /// </summary>
         public int Compare(object x, object y)
         {
            UltraGridCell xCell = (UltraGridCell)x;
            UltraGridCell yCell = (UltraGridCell)y;

            FileSizeInfo first = (FileSizeInfo)xCell.Value;
            FileSizeInfo second = (FileSizeInfo)yCell.Value;

            return first.FileSize.CompareTo(second.FileSize);
         }
      }

      /// <summary>
      /// Adds up the lengths of all of a record's files; a file whose path or access raises one of
      /// the caught exceptions contributes nothing. For example, files of 1000 and 2048 bytes give
      /// 3048.
      /// </summary>
      private static FileSizeInfo DetermineFileSize(IMassStorageEntry entry)
      {
         long totalSize = 0;
         foreach (String fileName in entry.RecordFullFileNames)
         {
            try
            {
               FileInfo fileInfo = new FileInfo(fileName);
               totalSize += fileInfo.Length;
            }
            catch (ArgumentException)
            {
            }
            catch (System.Security.SecurityException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (PathTooLongException)
            {
            }
            catch (NotSupportedException)
            {
            }
         }

         return new FileSizeInfo(totalSize);
      }

      /// <summary>
      /// Runs per grid row: sets the status icon and tooltip, disables rows whose device type is
      /// not licensed, and attaches the record's drop-down to the assignment cell.
      /// </summary>
      private void OnDeviceViewInitializeRow(object sender, InitializeRowEventArgs e)
      {
         var value = e.Row.GetCellValue(StatusKey);
         var status = (MassStorageStatus)value;

         switch (status)
         {
            case MassStorageStatus.NewDevice:
               e.Row.Cells[StatusKey].Appearance = m_DeviceView.DisplayLayout.Appearances["newdevice"];
               e.Row.Cells[StatusKey].ToolTipText = Resources.Str_New;
               break;
            case MassStorageStatus.ExistingDevice:
               e.Row.Cells[StatusKey].Appearance = m_DeviceView.DisplayLayout.Appearances["existingdevice"];
               e.Row.Cells[StatusKey].ToolTipText = Resources.Str_Existing;
               break;
            case MassStorageStatus.DamagedMassStorage:
               e.Row.Cells[StatusKey].Appearance = m_DeviceView.DisplayLayout.Appearances["conflict"];
               e.Row.Cells[StatusKey].ToolTipText = Resources.Str_Damaged;
               break;
            case MassStorageStatus.EmptyMassStorage:
               e.Row.Cells[StatusKey].Appearance = m_DeviceView.DisplayLayout.Appearances["empty"];
               e.Row.Cells[StatusKey].ToolTipText = Resources.Str_NoDataAvailable;
               break;
         }

         int index = Convert.ToInt32(e.Row.GetCellValue(IdKey), System.Globalization.CultureInfo.InvariantCulture);
         // The ID is turned back into a model index, and the row is touched only when that index
         // exists in the current model.
         if (index < _readDataState.MassStorageRows.Count)
         {
            MassStorageRow massStorageRow = _readDataState.MassStorageRows[index];
            IMassStorageEntry massStorageEntry = massStorageRow.MassStorageEntry;
            // For an unlicensed device type the row is greyed, unticked and its checkbox disabled;
            // OnDeviceRecordInfoBrowsed looks for that disabled state to decide on the license
            // message.
            if (DeviceLicenseInfo.DeviceAccessLevel(_currentLicense, massStorageEntry.DeviceType) == AccessLevel.None)
            {
               e.Row.Appearance = m_DeviceView.DisplayLayout.Appearances["disabled"];
               e.Row.Cells[SelectedKey].Value = false;
               e.Row.Cells[SelectedKey].Activation = Activation.Disabled;
            }

            var assignedDeviceCell = e.Row.Cells[AssignedDeviceKey];
            // The drop-down is attached only once, so a repeated initialization of the same row
            // does not reset it; a new-device initial choice also gets the new-device icon.
            if (assignedDeviceCell.ValueList == null)
            {
               assignedDeviceCell.ValueList = massStorageRow.UltraDropDown;

               var assignedDevice = assignedDeviceCell.Value as AssignedDevice;
               if (assignedDevice != null)
               {
                  if (assignedDevice.AssignedType == AssignedDeviceType.NewDevice)
                  {
                     assignedDeviceCell.Appearance.Image = Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Properties.Resources.newdevice;
                  }
               }
            }
         }
      }

      private void OnSelectAllClick(object sender, EventArgs e)
      {
         // Every row is ticked first and the page state is reported once at the end.
         foreach (UltraGridRow row in m_DeviceView.Rows)
         {
            row.Cells[SelectedKey].Value = true;
         }

         FirePageStateChanged();
      }

      private void OnUnselectAllClick(object sender, EventArgs e)
      {
         // Every row is unticked first and the page state is reported once at the end.
         foreach (UltraGridRow row in m_DeviceView.Rows)
         {
            row.Cells[SelectedKey].Value = false;
         }

         FirePageStateChanged();
      }

      private void OnDeviceViewCellChange(object sender, CellEventArgs e)
      {
         // in case the 'Selected' column has been edited, we handle the PageStateChanged event
         if (e.Cell.Column.Key == SelectedKey)
         {
            // Leaving edit mode and committing the row makes the clicked checkbox value reach the
            // cell and the table before IsDeviceRowSelected reads it.
            m_DeviceView.PerformAction(UltraGridAction.ExitEditMode);
            // Seems weird but we too need to call this to update the dataset which is behind the grid.
            m_DeviceView.PerformAction(UltraGridAction.CommitRow);
            FirePageStateChanged();
         }

         // in case the 'Assigned Device' column has been edited, we need to load the data
         // for this assigned device and store it in our model
         if (e.Cell.Column.Key == AssignedDeviceKey)
         {
            // The caret and selection are saved here because UpdateCell rewrites the cell value,
            // and they are restored after all rows are updated.
            var selectionStart = e.Cell.EditorResolved.SelectionStart;
            var selectionLength = e.Cell.EditorResolved.SelectionLength;
            var cellText = e.Cell.Text;

            Int32 index = Convert.ToInt32(e.Cell.Row.Cells[IdKey].Value, System.Globalization.CultureInfo.InvariantCulture);
            // The ID cell gives the model index for this row's entry.
            var storageEntry = _readDataState.MassStorageRows[index].MassStorageEntry;

            // Check for presence of text when the user left a cell empty and give it a bogus Assigned Device name
            if (String.IsNullOrEmpty(cellText))
            {
               // Empty text falls back to the PlantNodeName of the first drop-down item.
               var assignedDevice = ((UltraDropDown)e.Cell.ValueList).Rows[0].ListObject as AssignedDevice;
               if (assignedDevice != null)
               {
                  cellText = assignedDevice.PlantNodeName;
               }
            }

            // CMDC 972: prevent edits to more than 255 chars
            const int maxAllowableChars = 255;
            // Longer text is cut to its first 255 characters; for example, a 300-character name
            // keeps characters 1 to 255.
            if (!String.IsNullOrEmpty(cellText) && cellText.Length > maxAllowableChars)
            {
               cellText = cellText.Substring(0, maxAllowableChars);
            }

            // This entry's own time span is used only if a new-device item has to be created for
            // the typed name.
            UpdateCell(e.Cell, cellText, new Period(storageEntry.StartTime, storageEntry.StopTime));

            var serialNumber = storageEntry.SerialNumber;
            var deviceType = storageEntry.DeviceType;

            foreach (UltraGridRow row in m_DeviceView.Rows)
            {
               index = Convert.ToInt32(row.Cells[IdKey].Value, System.Globalization.CultureInfo.InvariantCulture);
               var indexedStorageEntry = _readDataState.MassStorageRows[index].MassStorageEntry;
               // Other rows with the same serial number (ignoring case) and device type get the
               // same name, each with its own record's time span; the edited row itself is skipped
               // by grid index.
               if (String.Equals(serialNumber, indexedStorageEntry.SerialNumber, StringComparison.OrdinalIgnoreCase) &&
                  deviceType == indexedStorageEntry.DeviceType
                  && row.Index != e.Cell.Row.Index)
               {
                  var assignedDeviceCell = row.Cells[AssignedDeviceKey];
                  UpdateCell(assignedDeviceCell, cellText, new Period(indexedStorageEntry.StartTime, indexedStorageEntry.StopTime));
               }
            }

            e.Cell.EditorResolved.SelectionStart = selectionStart;
            e.Cell.EditorResolved.SelectionLength = selectionLength;
         }
      }

      /// <summary>
      /// Points an assignment cell at the device matching newName, creating or renaming the
      /// new-device item when no existing device matches. CellChange is detached for the duration
      /// so that SetValue does not re-enter OnDeviceViewCellChange, and is reattached at the end.
      /// </summary>
      private void UpdateCell(UltraGridCell assignedDeviceCell, string newName, IPeriod newPeriod)
      {
         m_DeviceView.CellChange -= OnDeviceViewCellChange;

         var ultraDropDown = (UltraDropDown)assignedDeviceCell.ValueListResolved;

         // check items in the list, is it there?
         var ndFound = true;
         UltraGridRow selectedRow = null;
         AssignedDevice selectedDevice = null;
         foreach (UltraGridRow dropDownRow in ultraDropDown.Rows)
         {
            var plantNode = (AssignedDevice)dropDownRow.ListObject;
            // The match on the existing device's name is exact and case-sensitive, and the loop
            // keeps going, so the last matching row wins.
            if (plantNode.AssignedType == AssignedDeviceType.ExistingDevice && plantNode.PlantNodeName == newName)
            {
               selectedDevice = plantNode;
               selectedRow = dropDownRow;
               ndFound = false;
            }
         }

         if (ndFound)
         {
            // Don't show conflict indication anymore
            assignedDeviceCell.Row.Cells[AssignedDeviceKey].Appearance.Image = Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Properties.Resources.newdevice;

            // Find 'new device' row.
            foreach (UltraGridRow dropDownRow in ultraDropDown.Rows)
            {
               // The first new-device item in the drop-down is reused if present.
               if (((AssignedDevice)dropDownRow.ListObject).AssignedType == AssignedDeviceType.NewDevice)
               {
                  selectedRow = dropDownRow;
                  break;
               }
            }

            // if there's not a new device row already, create it.
            if (selectedRow == null)
            {
               selectedDevice = AssignedDevice.CreateNewDevice(newName, newPeriod);
               // Assumes the drop-down is bound to a BindingList of AssignedDevice; the added item
               // shows up as the last drop-down row.
               var list = (BindingList<AssignedDevice>)ultraDropDown.DataSource;
               list.Add(selectedDevice);
               selectedRow = ultraDropDown.Rows[ultraDropDown.Rows.Count - 1];
            }
            else
            {
               selectedDevice = (AssignedDevice)selectedRow.ListObject;
               // Renaming changes the item object itself, so every cell holding this object shows
               // the new name.
               selectedDevice.PlantNodeName = newName;
            }
         }
         else
         {
            // A match on an existing device removes the cell's new-device icon.
            assignedDeviceCell.Row.Cells[AssignedDeviceKey].Appearance.ResetImage();
         }

         // update the cell
         ultraDropDown.SelectedRow = selectedRow;
         assignedDeviceCell.SetValue(selectedDevice, false);
         ultraDropDown.DisplayLayout.PerformAutoResizeColumns(true, PerformAutoSizeType.VisibleRows);

         m_DeviceView.CellChange += OnDeviceViewCellChange;
      }

      /// <summary>
      /// Runs when the browse ends: the model is built before the table is filled because
      /// FillTableWithDevices reads it, then every row is ticked while noting rows disabled for
      /// licensing, the delete option is reset, messages are shown, and the page state is reported
      /// last.
      /// </summary>
      private void OnDeviceRecordInfoBrowsed(object sender, DeviceRecordInfoEventArgs args)
      {
         m_browseLabel.Visible = false;
         UpdateModel(args.DeviceRecords);
         FillTableWithDevices();

         bool hasDisabledDeviceTypes = false;
         foreach (UltraGridRow row in m_DeviceView.Rows)
         {
            UltraGridCell cell = row.Cells[SelectedKey];
            // The value is set even on disabled cells; the disabled state is only used to decide
            // whether to show the license message below.
            cell.Value = true;
            if (cell.Activation == Activation.Disabled)
            {
               hasDisabledDeviceTypes = true;
            }
         }
         m_DeleteFiles.Checked = false;

         if (!String.IsNullOrEmpty(args.BrowseMessage))
         {
            MessageBox.Show(this, args.BrowseMessage, Resources.Str_Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
         }

         if (hasDisabledDeviceTypes)
         {
            MessageBox.Show(this, Resources.Str_MassStorageDevicesOnlySupportedInProfessionalVersionMBox, Resources.Str_MassStorageDevicesOnlySupportedInProfessionalVersionMBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
         }

         // Uses the raw browsed records, not the grid rows.
         ShowFirmwareUpdateWarning(args.DeviceRecords);

         FirePageStateChanged();
      }

      /// <summary>
      /// Does nothing while the option is off; otherwise collects the distinct tags of records with
      /// an update available, shows one prompt for all of them, then logs and audits each tag. For
      /// example, three flagged records where two share tag T1 and one has T2 give one prompt and
      /// two log and audit entries.
      /// </summary>
      private void ShowFirmwareUpdateWarning(IList<IMassStorageEntry> massStorageEntries)
      {
         if (!_optionService.ShowFirmwareWarning)
         {
            return;
         }

         bool updateAvailable = false;
         StringCollection configKeys = new StringCollection();
         foreach (IMassStorageEntry entry in massStorageEntries)
         {
            if (Jalvirio.Fdm.Common.BusinessEntities.Helper.DeviceUpdateChecker.IsUpdateAvailable(entry.DeviceType, entry.ProgramInformation, entry.Version))
            {
               updateAvailable = true;
               if (!configKeys.Contains(entry.Tag))
               {
                  configKeys.Add(entry.Tag);
               }
            }
         }

         if (updateAvailable)
         {
            using (FirmwareUpdatePrompt prompt = new FirmwareUpdatePrompt(_optionService, configKeys))
            {
               prompt.ShowDialog(this);
            }

            foreach (string key in configKeys)
            {
               string logMessage = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Firmware update warning message was displayed for device '{0}'.", key);
               _logger.Warn(logMessage);
               _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.FirmwareWarningPrompt, key);
            }

            // Read again after the dialog because the prompt receives the option service and may
            // turn the warning off, which is then audited.
            if (!_optionService.ShowFirmwareWarning)
            {
               _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.FirmwareWarningSuppressed);
            }
         }
      }

      private void DeviceAssignmentCheckEditorOnCheckedChanged(object sender, EventArgs e)
      {
         var assignedDeviceColumn = m_DeviceView.DisplayLayout.Bands[0].Columns[AssignedDeviceKey];
         // Showing or hiding the column does not change any assignment; Deactivate applies
         // assignments only while this is checked.
         assignedDeviceColumn.Hidden = !_deviceAssignmentCheckEditor.Checked;
      }

      #region Component Designer generated code

      /// <summary>
      /// Designer layout: creates the controls and wires the grid's InitializeRow and CellChange,
      /// the button clicks and the checkbox's CheckedChanged handlers; the texts set here are
      /// replaced by resource strings in the constructor.
      /// </summary>
      private void InitializeComponent()
      {
         Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
         this.groupBox1 = new System.Windows.Forms.GroupBox();
         this.m_browseLabel = new Infragistics.Win.Misc.UltraLabel();
         this.m_DeviceView = new Infragistics.Win.UltraWinGrid.UltraGrid();
         this.m_UnselectAll = new Infragistics.Win.Misc.UltraButton();
         this.m_SelectAll = new Infragistics.Win.Misc.UltraButton();
         this.m_DeleteFiles = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
         this._deviceAssignmentCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
         this.groupBox1.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.m_DeviceView)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.m_DeleteFiles)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this._deviceAssignmentCheckEditor)).BeginInit();
         this.SuspendLayout();
         // 
         // groupBox1
         // 
         this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.groupBox1.Controls.Add(this.m_browseLabel);
         this.groupBox1.Controls.Add(this.m_DeviceView);
         this.groupBox1.Controls.Add(this.m_UnselectAll);
         this.groupBox1.Controls.Add(this.m_SelectAll);
         this.groupBox1.Location = new System.Drawing.Point(10, 3);
         this.groupBox1.Name = "groupBox1";
         this.groupBox1.Size = new System.Drawing.Size(581, 435);
         this.groupBox1.TabIndex = 0;
         this.groupBox1.TabStop = false;
         this.groupBox1.Text = "Devices";
         // 
         // m_browseLabel
         // 
         this.m_browseLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         appearance1.TextHAlignAsString = "Right";
         this.m_browseLabel.Appearance = appearance1;
         this.m_browseLabel.Location = new System.Drawing.Point(303, 409);
         this.m_browseLabel.Name = "m_browseLabel";
         this.m_browseLabel.Size = new System.Drawing.Size(272, 14);
         this.m_browseLabel.TabIndex = 3;
         this.m_browseLabel.Text = "Browsing mass storage files ...";
         // 
         // m_DeviceView
         // 
         this.m_DeviceView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         appearance2.BackColor = System.Drawing.SystemColors.Window;
         appearance2.BorderColor = System.Drawing.SystemColors.InactiveCaption;
         this.m_DeviceView.DisplayLayout.Appearance = appearance2;
         this.m_DeviceView.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
         this.m_DeviceView.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
         this.m_DeviceView.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
         appearance3.BackColor = System.Drawing.SystemColors.ActiveBorder;
         appearance3.BackColor2 = System.Drawing.SystemColors.ControlDark;
         appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
         appearance3.BorderColor = System.Drawing.SystemColors.Window;
         this.m_DeviceView.DisplayLayout.GroupByBox.Appearance = appearance3;
         appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
         this.m_DeviceView.DisplayLayout.GroupByBox.BandLabelAppearance = appearance4;
         this.m_DeviceView.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
         appearance5.BackColor = System.Drawing.SystemColors.ControlLightLight;
         appearance5.BackColor2 = System.Drawing.SystemColors.Control;
         appearance5.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
         appearance5.ForeColor = System.Drawing.SystemColors.GrayText;
         this.m_DeviceView.DisplayLayout.GroupByBox.PromptAppearance = appearance5;
         this.m_DeviceView.DisplayLayout.MaxColScrollRegions = 1;
         this.m_DeviceView.DisplayLayout.MaxRowScrollRegions = 1;
         appearance6.BackColor = System.Drawing.SystemColors.Window;
         appearance6.ForeColor = System.Drawing.SystemColors.ControlText;
         this.m_DeviceView.DisplayLayout.Override.ActiveCellAppearance = appearance6;
         appearance7.BackColor = System.Drawing.SystemColors.Highlight;
         appearance7.ForeColor = System.Drawing.SystemColors.HighlightText;
         this.m_DeviceView.DisplayLayout.Override.ActiveRowAppearance = appearance7;
         this.m_DeviceView.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
         this.m_DeviceView.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
         this.m_DeviceView.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
         this.m_DeviceView.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
         this.m_DeviceView.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
         this.m_DeviceView.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
         appearance8.BackColor = System.Drawing.SystemColors.Window;
         this.m_DeviceView.DisplayLayout.Override.CardAreaAppearance = appearance8;
         appearance9.BorderColor = System.Drawing.Color.Silver;
         appearance9.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
         this.m_DeviceView.DisplayLayout.Override.CellAppearance = appearance9;
         this.m_DeviceView.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.CellSelect;
         this.m_DeviceView.DisplayLayout.Override.CellPadding = 0;
         appearance10.BackColor = System.Drawing.SystemColors.Control;
         appearance10.BackColor2 = System.Drawing.SystemColors.ControlDark;
         appearance10.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
         appearance10.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
         appearance10.BorderColor = System.Drawing.SystemColors.Window;
         this.m_DeviceView.DisplayLayout.Override.GroupByRowAppearance = appearance10;
         appearance11.TextHAlignAsString = "Left";
         this.m_DeviceView.DisplayLayout.Override.HeaderAppearance = appearance11;
         this.m_DeviceView.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
         this.m_DeviceView.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
         appearance12.BackColor = System.Drawing.SystemColors.Window;
         appearance12.BorderColor = System.Drawing.Color.Silver;
         this.m_DeviceView.DisplayLayout.Override.RowAppearance = appearance12;
         this.m_DeviceView.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
         this.m_DeviceView.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
         this.m_DeviceView.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Single;
         this.m_DeviceView.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
         this.m_DeviceView.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.ExtendedAutoDrag;
         appearance13.BackColor = System.Drawing.SystemColors.ControlLight;
         this.m_DeviceView.DisplayLayout.Override.TemplateAddRowAppearance = appearance13;
         this.m_DeviceView.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
         this.m_DeviceView.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
         this.m_DeviceView.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
         this.m_DeviceView.Location = new System.Drawing.Point(6, 19);
         this.m_DeviceView.Name = "m_DeviceView";
         this.m_DeviceView.Size = new System.Drawing.Size(569, 379);
         this.m_DeviceView.TabIndex = 0;
         this.m_DeviceView.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.OnDeviceViewInitializeRow);
         this.m_DeviceView.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.OnDeviceViewCellChange);
         // 
         // m_UnselectAll
         // 
         this.m_UnselectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.m_UnselectAll.Location = new System.Drawing.Point(110, 404);
         this.m_UnselectAll.Name = "m_UnselectAll";
         this.m_UnselectAll.Size = new System.Drawing.Size(100, 23);
         this.m_UnselectAll.TabIndex = 2;
         this.m_UnselectAll.Text = "Unselect All";
         this.m_UnselectAll.Click += new System.EventHandler(this.OnUnselectAllClick);
         // 
         // m_SelectAll
         // 
         this.m_SelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.m_SelectAll.Location = new System.Drawing.Point(6, 404);
         this.m_SelectAll.Name = "m_SelectAll";
         this.m_SelectAll.Size = new System.Drawing.Size(100, 23);
         this.m_SelectAll.TabIndex = 1;
         this.m_SelectAll.Text = "Select All";
         this.m_SelectAll.Click += new System.EventHandler(this.OnSelectAllClick);
         // 
         // m_DeleteFiles
         // 
         this.m_DeleteFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.m_DeleteFiles.Location = new System.Drawing.Point(16, 472);
         this.m_DeleteFiles.Name = "m_DeleteFiles";
         this.m_DeleteFiles.Size = new System.Drawing.Size(425, 20);
         this.m_DeleteFiles.TabIndex = 2;
         this.m_DeleteFiles.Text = "Delete files after import";
         // 
         // _deviceAssignmentCheckEditor
         // 
         this._deviceAssignmentCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this._deviceAssignmentCheckEditor.AutoSize = true;
         this._deviceAssignmentCheckEditor.Location = new System.Drawing.Point(16, 445);
         this._deviceAssignmentCheckEditor.Name = "_deviceAssignmentCheckEditor";
         this._deviceAssignmentCheckEditor.Size = new System.Drawing.Size(186, 17);
         this._deviceAssignmentCheckEditor.TabIndex = 1;
         this._deviceAssignmentCheckEditor.Text = "Show device assignment column";
         this._deviceAssignmentCheckEditor.CheckedChanged += new System.EventHandler(this.DeviceAssignmentCheckEditorOnCheckedChanged);
         // 
         // DeviceSelectorPage
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.AutoScroll = true;
         this.AutoScrollMinSize = new System.Drawing.Size(500, 400);
         this.Controls.Add(this._deviceAssignmentCheckEditor);
         this.Controls.Add(this.m_DeleteFiles);
         this.Controls.Add(this.groupBox1);
         this.Name = "DeviceSelectorPage";
         this.Size = new System.Drawing.Size(600, 495);
         this.groupBox1.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.m_DeviceView)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.m_DeleteFiles)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this._deviceAssignmentCheckEditor)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      #endregion
   }
}
