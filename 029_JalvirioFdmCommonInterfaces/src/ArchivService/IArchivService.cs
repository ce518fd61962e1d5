using System;
using System.Collections.Generic;
using System.ComponentModel;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
  public interface IArchivService : IServiceBase
  {
    event EventHandler<ArchivingProgressEventArgs> ProgressInfo;
    event EventHandler<EventArgs> ActionFailed;
    event EventHandler<ArchivingCompleteEventArgs> ActionComplete;
    event DoWorkEventHandler OverrideExistingFile;

    /// <summary>
    /// Exports the data of a device to a csv file located at the specified directory
    /// </summary>
    /// <param name="visualizationTemplate">The template of the device to export</param>
    /// <param name="fullFileName"> rull name of the export file</param>
    /// <param name="beginTimestamp">The begin of the time range to export the data</param>
    /// <param name="endTimestamp">The end of the time range to export the data</param>
    /// <param name="exportSettings">format settings for decimal separator and ...</param>
    void ExportToCsv(IVisualizationTemplate visualizationTemplate, string fullFileName, DateTime beginTimestamp, DateTime endTimestamp, ExportSettings exportSettings);

    /// <summary>
    /// Exports the data of a device asynchronous to a csv file located at the specified directory
    /// </summary>
    /// <remarks>
    /// The job will be cancelled, if you call a new export job!
    /// </remarks>
    /// <param name="visualizationTemplate">The template of the device to export</param>
    /// <param name="fullFileName"> rull name of the export file</param>
    /// <param name="beginTimestamp">The begin of the time range to export the data</param>
    /// <param name="endTimestamp">The end of the time range to export the data</param>
    /// <param name="exportSettings">format settings for decimal separator and ...</param>
    /// <returns></returns>
    IJobState ExportToCsvAsynchronous(IVisualizationTemplate visualizationTemplate, string fullFileName, DateTime beginTimestamp, DateTime endTimestamp, ExportSettings exportSettings);

    /// <summary>
    /// Exports the data of a device to an excel file located at the specified directory
    /// </summary>
    /// <param name="visualizationTemplate">The template of the device to export</param>
    /// <param name="fullFileName"> rull name of the export file</param>
    /// <param name="beginTimestamp">The begin of the time range to export the data</param>
    /// <param name="endTimestamp">The end of the time range to export the data</param>
    /// <param name="exportSettings">format settings for decimal separator and ...</param>
    void ExportToExcel(IVisualizationTemplate visualizationTemplate, string fullFileName, DateTime beginTimestamp, DateTime endTimestamp, ExportSettings exportSettings);

    /// <summary>
    /// Exports the data asynchronous of a device to an excel file located at the specified directory
    /// </summary>
    /// <remarks>
    /// The job will be cancelled, if you call a new export job!
    /// </remarks>
    /// <param name="visualizationTemplate">The template of the device to export</param>
    /// <param name="fullFileName"> rull name of the export file</param>
    /// <param name="beginTimestamp">The begin of the time range to export the data</param>
    /// <param name="endTimestamp">The end of the time range to export the data</param>
    /// <param name="exportSettings">format settings for decimal separator and ...</param>
    /// <returns></returns>
    IJobState ExportToExcelAsynchronous(IVisualizationTemplate visualizationTemplate, string fullFileName, DateTime beginTimestamp, DateTime endTimestamp, ExportSettings exportSettings);

    /// <summary>
    /// Exports the data of a device to a csv file located at the specified directory
    /// </summary>
    /// <param name="visualizationTemplate">The template of the device to export</param>
    /// <param name="fileName">The name of the file to export the data</param>
    /// <param name="dirName">The name of the directory to export the data</param>
    /// <param name="beginTimestamp">The begin of the time range to export the data</param>
    /// <param name="endTimestamp">The end of the time range to export the data</param>
    /// <param name="exportedData">flags which is exported only data, only events or both</param>
    /// <param name="showTimeStamp">flag which indicates if timestamp will be included or not in the ecport file</param>
    /// <param name="attachToExistingFile">flag which indicates if it will overwrite or attach data to a file which already exist at the target directory</param>
    /// <param name="energyMonitoringFormat">Export the data in a specific format which is readable by the EBP</param>
    void ExportToCsv(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp, ExportTypes exportedData, bool showTimeStamp, bool attachToExistingFile, bool energyMonitoringFormat);

    /// <summary>
    /// Exports the data of a device to a csv file located at the specified directory
    /// </summary>
    /// <param name="visualizationTemplate">The template of the configuration to export</param>
    /// <param name="fileName">The name of the file to export the data</param>
    /// <param name="dirName">The name of the directory to export the data</param>
    /// <param name="beginTimestamp">The begin of the time range to export the data</param>
    /// <param name="endTimestamp">The end of the time range to export the data</param>
    /// <param name="energyMonitoringFormat">Export the data in a specific format which is readable by the EBP</param>
    void ExportToCsv(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp, bool energyMonitoringFormat);

    /// <summary>
    /// Exports the data of a device to a csv file located at the specified directory
    /// </summary>
    /// <param name="visualizationTemplate">The template of the device to export</param>
    /// <param name="fileName">The name of the file to export the data</param>
    /// <param name="dirName">The name of the directory to export the data</param>
    /// <param name="energyMonitoringFormat">Export the data in a specific format which is readable by the EBP</param>
    void ExportToCsv(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, bool energyMonitoringFormat);

    /// <summary>
    /// Exports the data of a device asynchronous to a csv file located at the specified directory
    /// </summary>
    /// <remarks>
    /// The job will be cancelled, if you call a new export job!
    /// </remarks>
    /// <param name="visualizationTemplate">The template of the device to export</param>
    /// <param name="fileName">The name of the file to export the data</param>
    /// <param name="dirName">The name of the directory to export the data</param>
    /// <param name="beginTimestamp">The begin of the time range to export the data</param>
    /// <param name="endTimestamp">The end of the time range to export the data</param>
    /// <param name="energyMonitoringFormat">Export the data in a specific format which is readable by the EBP</param>
    /// <returns></returns>
    IJobState ExportToCsvAsynchronous(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp, bool energyMonitoringFormat);

    /// <summary>
    /// Exports the data of a device asynchronous to a csv file located at the specified directory
    /// </summary>
    /// <remarks>
    /// The job will be cancelled, if you call a new export job!
    /// </remarks>
    /// <param name="visualizationTemplate">The template of the device to export</param>
    /// <param name="fileName">The name of the file to export the data</param>
    /// <param name="dirName">The name of the directory to export the data</param>
    /// <param name="beginTimestamp">The begin of the time range to export the data</param>
    /// <param name="endTimestamp">The end of the time range to export the data</param>
    /// <param name="exportData"></param>
    /// <param name="exportEvents"></param>
    /// <param name="energyMonitoringFormat">Export the data in a specific format which is readable by the EBP</param>
    /// <returns></returns>
    IJobState ExportToCsvAsynchronous(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp, bool exportData, bool exportEvents, bool energyMonitoringFormat);

    /// <summary>
    /// Exports the data of a device asynchronous to a csv file located at the specified directory
    /// </summary>
    /// <remarks>
    /// The job will be cancelled, if you call a new export job!
    /// </remarks>
    /// <param name="visualizationTemplate">The template of the device to export</param>
    /// <param name="fileName">The name of the file to export the data</param>
    /// <param name="dirName">The name of the directory to export the data</param>
    /// <param name="beginTimestamp">The begin of the time range to export the data</param>
    /// <param name="endTimestamp">The end of the time range to export the data</param>
    /// <param name="exportData">flag which indicates if it will export data or not</param>
    /// <param name="exportEvents">flag which indicates if it will export events or not</param>
    /// <param name="showTimeStamp"></param>
    /// <param name="attachToExistingFile"></param>
    /// <param name="energyMonitoringFormat">Export the data in a specific format which is readable by the EBP</param>
    /// <returns></returns>
    IJobState ExportToCsvAsynchronous(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp, bool exportData, bool exportEvents, bool showTimeStamp, bool attachToExistingFile, bool energyMonitoringFormat);

    /// <summary>
    /// Exports the data of a device asynchronous to a csv file located at the specified directory
    /// </summary>
    /// <remarks>
    /// The job will be cancelled, if you call a new export job!
    /// </remarks>
    /// <param name="visualizationTemplate">The template of the device to export</param>
    /// <param name="fileName">The name of the file to export the data</param>
    /// <param name="dirName">The name of the directory to export the data</param>
    /// <param name="energyMonitoringFormat">Export the data in a specific format which is readable by the EBP</param>
    /// <returns></returns>
    IJobState ExportToCsvAsynchronous(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, bool energyMonitoringFormat);

    [Obsolete("Use IJobState instead")]
    void CancelExportToCsv();

    /// <summary>
    /// Exports the data of a device to an excel file located at the specified directory
    /// </summary>
    /// <param name="visualizationTemplate">The template of the device to export</param>
    /// <param name="fileName">The name of the file to export the data</param>
    /// <param name="dirName">The name of the directory to export the data</param>
    /// <param name="beginTimestamp">The begin of the time range to export the data</param>
    /// <param name="endTimestamp">The end of the time range to export the data</param>
    /// <param name="showTimeStamp"></param>
    /// <param name="attachToExistingFile"></param>
    void ExportToXls(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp, bool showTimeStamp, bool attachToExistingFile);

    /// <summary>
    /// Exports the data of a device to an excel file located at the specified directory
    /// </summary>
    /// <param name="visualizationTemplate">The template of the device to export</param>
    /// <param name="fileName">The name of the file to export the data</param>
    /// <param name="dirName">The name of the directory to export the data</param>
    /// <param name="beginTimestamp">The begin of the time range to export the data</param>
    /// <param name="endTimestamp">The end of the time range to export the data</param>
    void ExportToXls(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp);

    /// <summary>
    /// Exports the data of a device to an excel file located at the specified directory
    /// </summary>
    /// <param name="visualizationTemplate">The template of the device to export</param>
    /// <param name="fileName">The name of the file to export the data</param>
    /// <param name="dirName">The name of the directory to export the data</param>
    void ExportToXls(IVisualizationTemplate visualizationTemplate, string fileName, string dirName);

    /// <summary>
    /// Task of exporting the data of a device to an excel file located at the specified directory started asynchronously
    /// </summary>
    /// <param name="visualizationTemplate">The template of the device to export</param>
    /// <param name="fileName">The name of the file to export the data</param>
    /// <param name="dirName">The name of the directory to export the data</param>
    /// <param name="beginTimestamp">The begin of the time range to export the data</param>
    /// <param name="endTimestamp">The end of the time range to export the data</param>
    IJobState ExportToXlsAsynchronous(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp);

    /// <summary>
    /// Task of exporting the data of a device to an excel file located at the specified directory started asynchronously
    /// </summary>
    /// <param name="visualizationTemplate">The template of the device to export</param>
    /// <param name="fileName">The name of the file to export the data</param>
    /// <param name="dirName">The name of the directory to export the data</param>
    /// <param name="beginTimestamp">The begin of the time range to export the data</param>
    /// <param name="endTimestamp">The end of the time range to export the data</param>
    /// <param name="exportData"></param>
    /// <param name="exportEvents"></param>
    IJobState ExportToXlsAsynchronous(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp, bool exportData, bool exportEvents);

    /// <summary>
    /// Task of exporting the data of a device to an excel file located at the specified directory started asynchronously
    /// </summary>
    /// <param name="visualizationTemplate">The template of the device to export</param>
    /// <param name="fileName">The name of the file to export the data</param>
    /// <param name="dirName">The name of the directory to export the data</param>
    /// <param name="beginTimestamp">The begin of the time range to export the data</param>
    /// <param name="endTimestamp">The end of the time range to export the data</param>
    /// <param name="exportData"></param>
    /// <param name="exportEvents"></param>
    /// <param name="showTimeStamp"></param>
    /// <param name="attachToExistingFile"></param>
    IJobState ExportToXlsAsynchronous(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp, bool exportData, bool exportEvents, bool showTimeStamp, bool attachToExistingFile);

    /// <summary>
    /// Task of exporting the data of a device to an excel file located at the specified directory started asynchronously
    /// </summary>
    /// <param name="visualizationTemplate">The template of the device to export</param>
    /// <param name="fileName">The name of the file to export the data</param>
    /// <param name="dirName">The name of the directory to export the data</param>
    IJobState ExportToXlsAsynchronous(IVisualizationTemplate visualizationTemplate, string fileName, string dirName);

    [Obsolete("Use IJobState instead")]
    void CancelExportToXls();

    /// <summary>
    /// Task of exporting the data of a device to an excel file located at the specified directory started asynchronously
    /// </summary>
    /// <param name="devices"></param>
    /// <param name="fileName">The name of the file to export the data</param>
    /// <param name="dirName">The name of the directory to export the data</param>
    /// <param name="beginTimestamp">The begin of the time range to export the data</param>
    /// <param name="endTimestamp">The end of the time range to export the data</param>
    /// <param name="maxFileSize"></param>
    IJobState ExportToBinaryAsynchronous(IList<IDevice> devices, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp, MaxFileSizeTypes maxFileSize, FileExportMode fileExportMode);

    /// <summary>
    /// Task of exporting the data of a device to an excel file located at the specified directory started asynchronously
    /// </summary>
    /// <param name="devices"></param>
    /// <param name="fileName">The name of the file to export the data</param>
    /// <param name="dirName">The name of the directory to export the data</param>
    /// <param name="maxFileSize"></param>
    IJobState ExportToBinaryAsynchronous(IList<IDevice> devices, string fileName, string dirName, MaxFileSizeTypes maxFileSize, FileExportMode fileExportMode);

    /// <summary>
    /// Exports the data of a device to an excel file located at the specified directory
    /// </summary>
    /// <param name="devices"></param>
    /// <param name="fileName">The name of the file to export the data</param>
    /// <param name="dirName">The name of the directory to export the data</param>
    /// <param name="beginTimestamp">The begin of the time range to export the data</param>
    /// <param name="endTimestamp">The end of the time range to export the data</param>
    /// <param name="maxFileSize"></param>
    /// <param name="fileExportMode"></param>
    void ExportToBinary(IList<IDevice> devices, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp, MaxFileSizeTypes maxFileSize, FileExportMode fileExportMode);

    /// <summary>
    /// Exports the data of a device to an excel file located at the specified directory
    /// </summary>
    /// <param name="devices"></param>
    /// <param name="fileName">The name of the file to export the data</param>
    /// <param name="dirName">The name of the directory to export the data</param>
    /// <param name="maxFileSize"></param>
    /// <param name="fileExportMode"></param>
    void ExportToBinary(IList<IDevice> devices, string fileName, string dirName, MaxFileSizeTypes maxFileSize, FileExportMode fileExportMode);

    /// <summary>
    /// Cancels the asynchronous export task
    /// </summary>
    [Obsolete("Use IJobState instead")]
    void CancelExportToBinary();

    /// <summary>
    /// Imports all data to the specified device from the csv file with the specified file name
    /// </summary>
    /// <param name="topologyNode">The node of the device to import the data</param>
    /// <param name="fullFileName">The full path of the file where the data is stored</param>
    void ImportFromCsv(IPlantNode topologyNode, string fullFileName);

    /// <summary>
    /// Imports all data to the specified device from the excel file with the specified file name
    /// </summary>
    /// <param name="topologyNode">The node of the device to import the data</param>
    /// <param name="fullFileName">The full path of the file where the data is stored</param>
    void ImportFromXls(IPlantNode topologyNode, string fullFileName);

    /// <summary>
    /// Imports all data from the binary file with the specified file name
    /// </summary>
    /// <param name="fullFileName">The full path of the file where the data is stored</param>
    void ImportFromBinary(string fullFileName);

    /// <summary>
    /// Starts the synchronous import of all data to the specified device from the csv file with the specified file name
    /// </summary>
    /// <param name="topologyNode">The node of the device to import the data</param>
    /// <param name="fullFileName">The full path of the file where the data is stored</param>
    void ImportFromCsvAsynchronous(IPlantNode topologyNode, string fullFileName);

    /// <summary>
    /// Starts the synchronous import of all data to the specified device from the excel file with the specified file name
    /// </summary>
    /// <param name="topologyNode">The node of the device to import the data</param>
    /// <param name="fullFileName">The full path of the file where the data is stored</param>
    void ImportFromXlsAsynchronous(IPlantNode topologyNode, string fullFileName);

    /// <summary>
    /// Starts the synchronous import of all data from the binary file with the specified file name
    /// </summary>
    /// <param name="fullFileName">The full path of the file where the data is stored</param>
    void ImportFromBinaryAsynchronous(string fullFileName);
  }
}
