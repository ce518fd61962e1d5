/*
 * Describes the record of an automatic job run. ExecutedJobTypes says which kind of job it was.
 * IAutomaticExecutedJobs holds the job ids, the First, Last and Next values, the state flags and
 * the host name, and adds equality and cloning on top of IAutomaticEntity.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic
{
    /// <summary>
    /// The values form one plain sequence from 0x00 to 0x0F, stored as long, and are not bit flags.
    /// Unknown sits at 0x0C among the job kinds rather than at the end, so a new kind would take
    /// 0x10 to keep every value distinct.
    /// </summary>
    public enum ExecutedJobTypes : long
    {
    	None = 0x00L,
        BinaryExport = 0x01L,
        DeleteValues = 0x02L,
        ExcelExport = 0x03L,
        PdfExport = 0x04L,
        PrintTemplate = 0x05L,
        ReadValues = 0x06L,
        TimeSync = 0x07L,
        WebExport = 0x08L,
        CertificationExport = 0x09L,
        MultiTemplatePdfExport = 0x0AL,
        PdfExportTemplateJob = 0x0BL,
        Unknown = 0x0CL,
        VMDelete = 0x0DL,
        VMImport = 0x0EL,
        VTExcelExport = 0x0FL
    }

    public interface IAutomaticExecutedJobs : IAutomaticEntity, IEquatable<IAutomaticExecutedJobs>, ICloneable
    {
        long JobId { get; set; }

        ExecutedJobTypes JobType { get; set; }

        string DeviceOrTemplateName { get; set; }

        long First { get; set; }

        long Last { get; set; }

        long Next { get; set; }

        string LastUsedDataHistory { get; set; }

        bool IsFindLastMissedActiv { get; set; }

        int RepeatCount { get; set; }

        bool IsActiv { get; set; }

        bool IsDirty { get; set; }

        bool IsRunning { get; set; }

        long DeviceOrTemplateId { get; set; }

        bool HasSucceeded { get; set; }

        int InfoKey { get; set; }

        string HostName { get; set; }
    }
}
