/*
 * Central accessor for the application's services: each service interface is exposed as a get-only
 * property, so consumers depend on this one contract rather than on concrete service classes.
 */
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DashboardAccessService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.IAutoLogoffService;

namespace Jalvirio.Fdm.Common.Interfaces
{
  public interface IServiceManager
  {
    IAccessControlService AccessControlService { get; }

    ITopologyService TopologyService { get; }

    IDatabaseService DatabaseService { get; }

    IDeviceAccessService DeviceAccessService { get; }

    IOptionService OptionService { get; }

    IArchivService ArchivService { get; }

    IPrintService PrintService { get; }

    IAuditTrailService AuditTrailService { get; }

    ITemplateService TemplateService { get; }

    IMessageService MessageService { get; }

    IDashboardAccessService DashboardService { get; }

    /// <summary>
    /// Qualified because the imported namespace shares the interface's name, and inside this
    /// namespace the bare name finds that child namespace before any using directive is consulted.
    /// </summary>
    IAutoLogoffService.IAutoLogoffService AutoLogoffService { get; }

    ISettingsArchiveService SettingsArchiveService { get; }
  }
}
