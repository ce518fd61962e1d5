namespace Jalvirio.Fdm.Common.PrintService.TableAdapter
{
    /// <summary>
    /// Provides the adapter for the value table.
    /// </summary>
    internal class ValueDataTableAdapter : Jalvirio.Fdm.Common.Interfaces.TemplateService.IDataTable, IPageInformation
    {
        //--------------------------------------------------------------------------------
        // constants
        //--------------------------------------------------------------------------------

        /// <summary>
        /// The width of a column with description in 1/72 inch
        /// </summary>
        private const int COLUMN_WIDTH = 60;

        /// <summary>
        /// The fixed width for first column for time stamps.
        /// </summary>
        private const float TIMESTAMP_COLUMN_WIDTH = 95.0f;

        //--------------------------------------------------------------------------------
        // private fields
        //--------------------------------------------------------------------------------

        /// <summary>
        /// Stores the <see cref="MeasurementDataManager3"/>.
        /// </summary>
        private readonly Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization.MeasurementDataManager3 _measurementDataManager3;

        /// <summary>
        /// Stores the <see cref="Jalvirio.Fdm.Common.Interfaces.DatabaseService.IDatabaseService"/>.
        /// </summary>
        private readonly Jalvirio.Fdm.Common.Interfaces.DatabaseService.IDatabaseService _databaseService;

        /// <summary>
        /// Stores the <see cref="Jalvirio.Fdm.Common.Interfaces.ITopologyService"/>.
        /// </summary>
        private readonly Jalvirio.Fdm.Common.Interfaces.ITopologyService _topologyService;

        /// <summary>
        /// Stores the <see cref="Jalvirio.Fdm.Common.Interfaces.Enums.VisualizationDataIntegrityType"/> of all configuration values.
        /// </summary>
        private Jalvirio.Fdm.Common.Interfaces.Enums.VisualizationDataIntegrityType _configurationIntegrity;

        /// <summary>
        /// Output settings.
        /// </summary>
        private readonly Jalvirio.Fdm.Common.Interfaces.PrintService.OutputSettings _outputSettings;

        //--------------------------------------------------------------------------------
        // construction
        //--------------------------------------------------------------------------------

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueDataTableAdapter"/> class.
        /// </summary>
        /// <param name="databaseService">the database service</param>
        /// <param name="topologyService">the topology service</param>
        /// <param name="template">the template</param>
        /// <param name="timeSlots">the time slots</param>
        /// <param name="outputSettings">the output settings</param>
        public ValueDataTableAdapter(Jalvirio.Fdm.Common.Interfaces.DatabaseService.IDatabaseService databaseService, Jalvirio.Fdm.Common.Interfaces.ITopologyService topologyService, Jalvirio.Fdm.Common.Interfaces.TemplateService.IVisualizationTemplate template, System.Collections.Generic.IList<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IPeriod> timeSlots, Jalvirio.Fdm.Common.Interfaces.PrintService.OutputSettings outputSettings)
        {
            _databaseService = databaseService;
            _topologyService = topologyService;
            _outputSettings = outputSettings;

            System.Collections.ObjectModel.Collection<Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections.ConfigurationSelection> allSelectedConfigurations = InitializeConfigurations(template);

            Jalvirio.Fdm.Common.Interfaces.Enums.VisualizationDataIntegrityType batchesIntegrity = GetBatchesIntegrity(allSelectedConfigurations);
            Jalvirio.Fdm.Common.Interfaces.Enums.VisualizationDataIntegrityType dataIntegrity = GetDataIntegrity(_configurationIntegrity, batchesIntegrity);

            _measurementDataManager3 = new Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization.MeasurementDataManager3(databaseService);
            _measurementDataManager3.InitOrUpdate(allSelectedConfigurations, timeSlots);
            _measurementDataManager3.SetBaseDataIntegrity(dataIntegrity);
            State = _measurementDataManager3.LoadValues();
        }

        //--------------------------------------------------------------------------------
        // public properties
        //--------------------------------------------------------------------------------

        /// <summary>
        /// Gets the <see cref="Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization.LoadValuesResult"/>.
        /// </summary>
        public Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization.LoadValuesResult State
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the row count.
        /// </summary>
        /// <value>The row count.</value>
        public int RowCount
        {
            get
            {
                return _measurementDataManager3.RowCount;
            }
        }

        /// <summary>
        /// Gets the column count.
        /// </summary>
        /// <value>The column count.</value>
        public int ColumnCount
        {
            get
            {
                return _measurementDataManager3.ColumnCount;
            }
        }

        /// <summary>
        /// Gets the header row.
        /// </summary>
        /// <value>The header row.</value>
        public System.Collections.Generic.IList<string> HeaderRow
        {
            get
            {
                System.Collections.Generic.IList<string> columnHeaders = new System.Collections.Generic.List<string>();

                for (int i = 0; i < _measurementDataManager3.ColumnCount; i++)
                {
                    string name = _measurementDataManager3.GetColumnHeaderTitle(i);
                    columnHeaders.Add(name);
                }

                return columnHeaders;
            }
        }

        //--------------------------------------------------------------------------------
        // public methods
        //--------------------------------------------------------------------------------

        /// <summary>
        /// Gets a data row.
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <returns>The data row.</returns>
        public object[] GetDataRow(int rowIndex)
        {
            object[] row = new object[_measurementDataManager3.ColumnCount];

            for (int i = 0; i < _measurementDataManager3.ColumnCount; i++)
            {
                Jalvirio.Fdm.Common.BusinessEntities.Templates.TableValue value = _measurementDataManager3.GetCellValue(i, rowIndex);

                if (value.IsInvalidChecksum)
                {
                    value.Value = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ManipulatedData;
                }

                if (value.Value is System.Single)
                {
                    row[i] = Jalvirio.Fdm.Common.BusinessEntities.Helper.MeasurementFormatter.ConvertFloat((float)value.Value, value.Precision);
                    continue;
                }

                if (value.Value is System.Double)
                {
                    row[i] = Jalvirio.Fdm.Common.BusinessEntities.Helper.MeasurementFormatter.ConvertDouble((double)value.Value, value.Precision);
                    continue;
                }

                if (value.IsTimeStamp && value.IsAdditionalHour)
                {
                    FormatedCellValue cell = new FormatedCellValue(value.Value)
                    {
                        BackgroundColor = Infragistics.Documents.Reports.Graphics.Colors.LightGray,
                    };

                    row[i] = cell;
                    continue;
                }

                row[i] = value.Value;
            }

            return row;
        }

        /// <summary>
        /// Gets a cell.
        /// </summary>
        /// <param name="columnIndex">Index of the column.</param>
        /// <param name="rowIndex">Index of the row.</param>
        /// <returns>a collection of report cells</returns>
        public Jalvirio.Fdm.Common.Interfaces.TemplateService.ITableValue GetCell(int columnIndex, int rowIndex)
        {
            Jalvirio.Fdm.Common.BusinessEntities.Templates.TableValue item = _measurementDataManager3.GetCellValue(columnIndex, rowIndex);
            return item;
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="dataRow">the datarows to add</param>
        public void AddDataRow(object[] dataRow)
        {
            // not used for print
            throw new System.InvalidOperationException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public void ClearDataRows()
        {
            // not used for print
            throw new System.InvalidOperationException();
        }

        /// <summary>
        /// Gets how many columns can fit on a single page.
        /// </summary>
        /// <param name="pageWidth">Width of the page.</param>
        /// <returns>the column count</returns>
        public System.Collections.Generic.IList<ColumnsPerPage> GetColumnsPerPages(float pageWidth)
        {
            System.Collections.Generic.List<ColumnsPerPage> columnsPerPages = new System.Collections.Generic.List<ColumnsPerPage>();
            int columnCountPerPage = (int)(pageWidth - TIMESTAMP_COLUMN_WIDTH) / COLUMN_WIDTH;  // size of each column
            float relativeColumnWidth = 100f / columnCountPerPage;
            var columnInfos = new System.Collections.Generic.List<ColumnInfo>();

            int columncount = 0;

            // print timestamp column on each page
            for (int i = 1; i < ColumnCount; i++)
            {
                if (columnInfos.Count == 0)
                {
                    columnInfos.Add(new ColumnInfo(0, new Infragistics.Documents.Reports.Report.FixedWidth(TIMESTAMP_COLUMN_WIDTH)));
                }

                columnInfos.Add(new ColumnInfo(i, new Infragistics.Documents.Reports.Report.RelativeWidth(relativeColumnWidth)));
                columncount++;

                if (columncount == columnCountPerPage)
                {
                    columnsPerPages.Add(new ColumnsPerPage(columnInfos));

                    columnInfos.Clear();
                    columncount = 0;
                }
            }

            if (columnInfos.Count > 0)
            {
                columnsPerPages.Add(new ColumnsPerPage(columnInfos));
            }

            return columnsPerPages;
        }

        /// <summary>
        /// Gets the data integrity.
        /// </summary>
        /// <param name="configurationIntegrity">The configuration integrity.</param>
        /// <param name="batchesIntegrity">The batches integrity.</param>
        /// <returns>same as the enum</returns>
        private static Jalvirio.Fdm.Common.Interfaces.Enums.VisualizationDataIntegrityType GetDataIntegrity(Jalvirio.Fdm.Common.Interfaces.Enums.VisualizationDataIntegrityType configurationIntegrity, Jalvirio.Fdm.Common.Interfaces.Enums.VisualizationDataIntegrityType batchesIntegrity)
        {
            Jalvirio.Fdm.Common.Interfaces.Enums.VisualizationDataIntegrityType dataIntegrity = Jalvirio.Fdm.Common.Interfaces.Enums.VisualizationDataIntegrityType.None;

            // first use the highest integrity: if a value was manipulated data was manipulated.
            // second check the integrity of the batches from which the values are used.
            if (configurationIntegrity != Jalvirio.Fdm.Common.Interfaces.Enums.VisualizationDataIntegrityType.None)
            {
                dataIntegrity = configurationIntegrity;
            }

            if (dataIntegrity == Jalvirio.Fdm.Common.Interfaces.Enums.VisualizationDataIntegrityType.None && batchesIntegrity != Jalvirio.Fdm.Common.Interfaces.Enums.VisualizationDataIntegrityType.None)
            {
                dataIntegrity = batchesIntegrity;
            }

            return dataIntegrity;
        }

        /// <summary>
        /// Gets the integrity of the batches of the selected measurements.
        /// </summary>
        /// <param name="selectedConfigurations">The selected configurations.</param>
        /// <returns>The batch integrity for the selected measurements.</returns>
        private Jalvirio.Fdm.Common.Interfaces.Enums.VisualizationDataIntegrityType GetBatchesIntegrity(System.Collections.Generic.IEnumerable<Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections.ConfigurationSelection> selectedConfigurations)
        {
            System.Collections.Generic.IList<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IBatchSetting> selectedBatchSettings;
            Jalvirio.Fdm.Common.Interfaces.DatabaseService.DatabaseResultList<Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IBatch> batches;

            // first of all check batch integrity
            // - all preceding errors in batch reading are handled elsewhere
            // - there are chances that it is possible to return without a huge query overhead if one invalid checksum was found
            foreach (Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections.ConfigurationSelection selectedConfiguration in selectedConfigurations)
            {
                // batches contain selected measurement raw data
                selectedBatchSettings = selectedConfiguration.SelectedBatchSettings;

                // search for invalid checksums from batches
                foreach (Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IBatchSetting selectedBatchSetting in selectedBatchSettings)
                {
                    batches = _databaseService.MeasurementDatabaseLayer.GetBatches(selectedBatchSetting.DatabaseId);
                    if (!batches.IsChecksumValid)
                    {
                        return Jalvirio.Fdm.Common.Interfaces.Enums.VisualizationDataIntegrityType.HasInvalidBatches;
                    }
                }
            }

            return Jalvirio.Fdm.Common.Interfaces.Enums.VisualizationDataIntegrityType.None;
        }

        /// <summary>
        /// Initializes the configurations.
        /// </summary>
        /// <param name="template">The template.</param>
        /// <returns>reference to all selected configurations</returns>
        private System.Collections.ObjectModel.Collection<Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections.ConfigurationSelection> InitializeConfigurations(Jalvirio.Fdm.Common.Interfaces.TemplateService.IVisualizationTemplate template)
        {
            Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections.ConfigurationSelectionHelper configurationSelectionHelper = new Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections.ConfigurationSelectionHelper(_databaseService, _topologyService);
            System.Collections.ObjectModel.Collection<Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections.ConfigurationSelection> allSelectedConfigurations = configurationSelectionHelper.InitializeConfigurations(template, _outputSettings.Batches);
            _configurationIntegrity = configurationSelectionHelper.DataIntegrity;
            return allSelectedConfigurations;
        }
    }
}
