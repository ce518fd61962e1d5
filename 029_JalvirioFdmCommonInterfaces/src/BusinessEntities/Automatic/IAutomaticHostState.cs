/*
 * Describes the state of one named host. Whether its service is active is one bool, and each job
 * kind and export feature has its own independent bool switch, so any combination can be set. Host
 * states are equatable with each other.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic
{
    public interface IAutomaticHostState : IAutomaticEntity, IEquatable<IAutomaticHostState>
    {
        string Name { get; set; }

        bool IsServiceActiv { get; set; }

        bool ReadValuesJobActiv { get; set; }

        bool PrintTemplateJobActiv { get; set; }

        bool BinaryExportJobActiv { get; set; }

        bool ExcelExportJobActiv { get; set; }

        bool TimeSynchronizeJobActiv { get; set; }

        bool DeleteValuesJobActiv { get; set; }

        bool PdfExportJobActiv { get; set; }

        bool IsWebExportActiv { get; set; }

        bool IsCertificationExportActiv { get; set; }

        bool IsMultiTemplatePdfExportActiv { get; set; }
    }
}
