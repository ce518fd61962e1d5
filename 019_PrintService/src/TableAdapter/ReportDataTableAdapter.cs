/*
 * Wraps a report data manager as a read-only print table and splits its columns across page
 * widths. The constructor resolves the template's configurations for the output batches, rates
 * their data integrity, configures the manager, loads the values and keeps the load result in
 * State. Rows and headers come straight from the manager, with numbers formatted by precision and
 * extra-hour timestamps shaded. GetColumnsPerPages groups the columns into pages that each repeat
 * the first three columns.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Infragistics.Documents.Reports.Report;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using Infragistics.Documents.Reports.Graphics;
using Jalvirio.Fdm.Common.Interfaces;

namespace Jalvirio.Fdm.Common.PrintService.TableAdapter
{
    internal class ReportDataTableAdapter : IDataTable, IPageInformation
    {
        /// <summary>
        /// These widths use the same units as the page width passed to GetColumnsPerPages. The two
        /// timestamp columns and the duration column get fixed widths, and COLUMN_WIDTH is the
        /// width each other column is counted at when deciding how many fit.
        /// </summary>
        const int COLUMN_WIDTH = 65;
        const float TIMESTAMPS_COLUMN_WIDTH = 52f;
        const float DURATION_COLUMN_WIDTH = 40f;

        readonly ReportDataManager3 _reportDataManager3;
        readonly IDatabaseService _databaseService;
        readonly ITopologyService _topologyService;
        readonly VisualizationDataIntegrityType _configurationIntegrity;

        public ReportDataTableAdapter(IDatabaseService databaseService, ITopologyService topologyService, IVisualizationTemplate template, IList<IPeriod> timeslots, OutputSettings outputSettings, PrintServiceReportSelectionType reportSelectionType)
        {
            _databaseService = databaseService;
            _topologyService = topologyService;

            var service = new ConfigurationSelectionHelper(_databaseService, topologyService);
            System.Collections.ObjectModel.Collection<ConfigurationSelection> selectedConfigurations = service.InitializeConfigurations(template, outputSettings.Batches);
            _configurationIntegrity = service.DataIntegrity;

            // Batch checksums are checked before the manager is built, so the combined integrity
            // can be handed to it before loading.
            VisualizationDataIntegrityType batchesIntegrity = GetBatchesIntegrity(selectedConfigurations);
            VisualizationDataIntegrityType integrity = GetDataIntegrity(_configurationIntegrity, batchesIntegrity);

            _reportDataManager3 = new ReportDataManager3(databaseService);

            // Only the TimeStampsInQuotationMarksOnly selection switches the manager to stop
            // times, and the switch is set before InitOrUpdate and LoadValues run.
            if( reportSelectionType == PrintServiceReportSelectionType.TimeStampsInQuotationMarksOnly )
            {
                _reportDataManager3.UseStopTimeOnly = true;
            }

            _reportDataManager3.InitOrUpdate(selectedConfigurations, timeslots);
            _reportDataManager3.SetBaseDataIntegrity(integrity);
            // Loading happens in the constructor. State keeps the result so a caller can detect a
            // failed load while still using the object, as TableGenerator does by comparing it
            // with Successful.
            State = _reportDataManager3.LoadValues();
        }

        public LoadValuesResult State { get; private set; }

        #region IDataTable Members

        public int RowCount
        {
            get { return _reportDataManager3.RowCount; }
        }

        public int ColumnCount
        {
            get { return _reportDataManager3.ColumnCount; }
        }

        public IList<string> HeaderRow
        {
            get
            {
                IList<string> retval = new List<string>();
                for (int i = 0; i < _reportDataManager3.ColumnCount; i++)
                {
                    string header = _reportDataManager3.GetColumnHeaderTitle(i);
                    retval.Add(header);
                }

                return retval;
            }
        }

        /// <summary>
        /// Converts one manager row into print cells. The checksum test comes first, so a tampered
        /// cell shows the manipulated-data text instead of its number, and that text then skips the
        /// numeric branches. Floats and doubles become formatted values using the cell's precision.
        /// A timestamp in an additional hour is wrapped so it prints on light gray, and anything
        /// else passes through unchanged.
        /// </summary>
        public object[] GetDataRow(int rowIndex)
        {
            object[] currentRow = new object[_reportDataManager3.ColumnCount];

            for (int j = 0; j < _reportDataManager3.ColumnCount; j++)
            {
                TableValue result = _reportDataManager3.GetCellValue(j, rowIndex);

                if (result.IsInvalidChecksum)
                {
                    result.Value = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ManipulatedData;
                }

                if (result.Value is float)
                {
                    currentRow[j] = MeasurementFormatter.ConvertFloat((float)result.Value, result.Precision);
                }
                else if (result.Value is double)
                {
                    currentRow[j] = MeasurementFormatter.ConvertDouble((double)result.Value, result.Precision);
                }
                else if( result.IsTimeStamp && result.IsAdditionalHour )
                {
                    FormatedCellValue value = new FormatedCellValue(result.Value);
                    value.BackgroundColor = Colors.LightGray;
                    currentRow[j] = value;
                }
                else
                {
                    currentRow[j] = result.Value;
                }
            }

            return currentRow;
        }

        /// <summary>
        /// Returns the manager's value as is, without the formatting or checksum substitution that
        /// GetDataRow applies.
        /// </summary>
        public ITableValue GetCell(int columnIndex, int rowIndex)
        {
            TableValue result = _reportDataManager3.GetCellValue(columnIndex, rowIndex);
            return result;
        }

        /// <summary>
        /// Rows come only from the report data manager, so adding or clearing rows always throws
        /// InvalidOperationException.
        /// </summary>
        public void AddDataRow(object[] dataRow)
        {
            throw new System.InvalidOperationException();
        }

        public void ClearDataRows()
        {
            throw new System.InvalidOperationException();
        }

        #endregion

        public IList<ColumnsPerPage> GetColumnsPerPages(float pageWidth)
        {
            List<ColumnsPerPage> columnsPerPages = new List<ColumnsPerPage>();

            float firstThreeColumnsWidth = TIMESTAMPS_COLUMN_WIDTH + TIMESTAMPS_COLUMN_WIDTH + DURATION_COLUMN_WIDTH; //date start, date end, duration
            // The cast to int happens before the division by COLUMN_WIDTH, so the column count is
            // whole. Example: a page width of 500 leaves 500 - 144 = 356, and 356 / 65 = 5 columns
            // per page, each at 20 percent relative width.
            int columnsPerPage = (int)(pageWidth - firstThreeColumnsWidth) / COLUMN_WIDTH;
            float columnRelativeWidth = 100f / columnsPerPage;

            List<ColumnInfo> columnsInfo = new List<ColumnInfo>();
            int columnCountPerPage = 0;
            // Only columns from index 3 onward are distributed. With 14 columns, indices 3 to 13
            // fill pages of 5, 5 and 1. With three or fewer columns the returned list is empty.
            for (int j = 3; j < ColumnCount; j++) //first three columns (date start, date end, duration)
            {
                // An empty list marks the start of a page, so every page begins with the two
                // timestamp columns and the duration column at fixed widths.
                if (columnsInfo.Count == 0)
                {
                    columnsInfo.Add(new ColumnInfo(0, new FixedWidth(TIMESTAMPS_COLUMN_WIDTH)));
                    columnsInfo.Add(new ColumnInfo(1, new FixedWidth(TIMESTAMPS_COLUMN_WIDTH)));
                    columnsInfo.Add(new ColumnInfo(2, new FixedWidth(DURATION_COLUMN_WIDTH)));
                }

                columnsInfo.Add(new ColumnInfo(j, new RelativeWidth(columnRelativeWidth)));
                columnCountPerPage++;

                if (columnCountPerPage == columnsPerPage)
                {
                    columnsPerPages.Add(new ColumnsPerPage(columnsInfo));
                    columnsInfo.Clear();
                    columnCountPerPage = 0;
                }
            }

            // This holds the last page when it has fewer than columnsPerPage data columns. It
            // keeps the relative width computed for a full page.
            if (columnsInfo.Count > 0)
            {
                columnsPerPages.Add(new ColumnsPerPage(columnsInfo));                
            }

            return columnsPerPages;
        }

        /// <summary>
        /// A configuration error takes precedence. The batch result is used only when the
        /// configuration reports NOError.
        /// </summary>
        private static VisualizationDataIntegrityType GetDataIntegrity(VisualizationDataIntegrityType configurationIntegrity, VisualizationDataIntegrityType batchesIntegrity)
        {
            VisualizationDataIntegrityType retval = VisualizationDataIntegrityType.NOError;
            if (configurationIntegrity != VisualizationDataIntegrityType.NOError)
            {
                retval = configurationIntegrity;
            }

            if (retval == VisualizationDataIntegrityType.NOError && batchesIntegrity != VisualizationDataIntegrityType.NOError)
            {
                retval = batchesIntegrity;
            }

            return retval;
        }

        /// <summary>
        /// Asks the measurement database for each selected batch setting of every configuration. It
        /// returns BatchError at the first result with an invalid checksum and skips the rest. With
        /// no configurations or settings the result is NOError.
        /// </summary>
        private VisualizationDataIntegrityType GetBatchesIntegrity(IEnumerable<ConfigurationSelection> selectedConfigurations)
        {
            foreach (ConfigurationSelection selectedConfiguration in selectedConfigurations)
            {
                IList<IBatchSetting> batches = selectedConfiguration.SelectedBatchSettings;
                foreach (IBatchSetting batch in batches)
                {
                    DatabaseResultList<IBatch> result = _databaseService.MeasurementDatabaseLayer.GetBatches(batch.DatabaseId);
                    if (result.IsChecksumValid == false)
                    {
                        return VisualizationDataIntegrityType.BatchError;
                    }
                }
            }

            return VisualizationDataIntegrityType.NOError;
        }
    }
}
