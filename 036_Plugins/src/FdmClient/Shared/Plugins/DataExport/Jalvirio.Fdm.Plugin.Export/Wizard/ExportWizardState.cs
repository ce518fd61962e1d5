using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;

namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
    /// <summary>
    /// Contains the state of the export wizard (the currently valid settings).
    /// </summary>
    public class ExportWizardState
    {
        /// <summary>
        /// Gets or sets the devices and their selected children (only these selected).
        /// </summary>
        /// <value>The devices and their selected childre to be used for the export.</value>
        public List<IConfigurationSelection> SelectedConfigurations { get; set; }

        /// <summary>
        /// The devices to export.
        /// </summary>
        public List<IDevice> SelectedDevices { get; set; }

        /// <summary>
        /// The export mode.
        /// </summary>
        public ExportMode ExportMode { get; set; }

        /// <summary>
        /// Gets or sets the time slots for which data should be exported.
        /// </summary>
        /// <value>The time slots determining the exported data.</value>
        public List<IPeriod> TimeSlots { get; set; }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file to export to.</value>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the path the file should be saved at.
        /// </summary>
        /// <value>The path the export file should be saved at.</value>
        public string FilePath { get; set; }

        /// <summary>
        /// Gets or sets whether to repeat export automatically.
        /// </summary>
        /// <value>If <c>true</c> the export should be executed repeatedly.</value>
        public bool IsExportRepeated { get; set; }

        /// <summary>
        /// Gets or sets the file type.
        /// </summary>
        /// <value>The file type of the exported file.</value>
        public FileFormatType FileType { get; set; }

        /// <summary>
        /// Gets or sets the maximum exported file size type.
        /// </summary>
        /// <value>The maximum file size for binary exports.</value>
        public MaxFileSizeTypes FileMaxSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to delete data after export.
        /// </summary>
        public bool DeleteDataAfterExport { get; set; }

        /// <summary>
        /// Gets or sets the type of the selected report.
        /// </summary>
        public TemplateType SelectedReportType { get; set; }

        public IPlantNode TemplateNode { get; set; }

        public ITopologyService TopologyService { get; set; }

        public IDatabaseService DatabaseService { get; set; }

        public IErrorService ErrorService { get; set; }

        public IUnitManager UnitManager { get; set; }

        public IAccessRightsService AccessRightsService { get; set; }

        public IBackupService BackupService { get; set; }

        public IApplicationService ApplicationService { get; set; }

        public ILicensePrivilegeService LicensePrivilegeService { get; set; }

        public TemplateAction TemplateAction { get; set; }

        public IVisualizationTemplate TemplateToModify { get; set; }
    }
}
