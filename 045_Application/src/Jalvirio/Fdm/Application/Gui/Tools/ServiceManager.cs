/*
 * Builds and holds the application's single set of services, handing each one the services it
 * depends on. The database, access-control, audit-trail, dashboard and message services are
 * created together in the private constructor, which runs on the first read of the static Instance
 * property. The remaining services are built lazily on first read, and their getters call one
 * another, so reading one property can create several others: DeviceAccessService also creates
 * OptionService and TopologyService. WindowManager, MenuManager and AutoLogoffService stay null
 * until InitializeAfterMainWindowIsShown is called.
 */
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.AccessControlService.AutoLogoff;
using Jalvirio.Fdm.Common.ArchivService;
using Jalvirio.Fdm.Common.ArchivService.Settings;
using Jalvirio.Fdm.Common.AuditTrailService;
using Jalvirio.Fdm.Common.BpiDashboardAccessService;
using Jalvirio.Fdm.Common.DatabaseService;
using Jalvirio.Fdm.Common.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.IAutoLogoffService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.DashboardAccessService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.OptionService;
using Jalvirio.Fdm.Common.PrintService;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.TemplateService;
using Jalvirio.Fdm.Common.TopologyService;

namespace Jalvirio.Fdm.Application.Gui.Tools
{
  internal class ServiceManager : IServiceManager
  {
    #region Services

    private readonly IAccessControlService _accessControlService;
    private readonly IDatabaseService _databaseService;
    private readonly IAuditTrailService _auditTrailService;
    private readonly DatabaseSettingsObserver _databaseSettingsAuditTrailObserver;
    /// <summary>
    /// The fields from here down are filled lazily by their property getters, so code should read
    /// them through the properties, which create them first.
    /// </summary>
    private ITopologyService _topologyService;
    private DeviceAccessService _deviceAccessService;
    private IOptionService _optionService;
    private IArchivService _archivService;
    private IPrintService _printService;
    private ITemplateService _templateService;
    private ISettingsArchiveService _settingsArchiveService;

    #endregion

    /// <summary>
    /// Set both in the constructor and in Instance, and null until the first Instance read.
    /// </summary>
    private static ServiceManager _instance;
    private MessageService _messageService;

    #region Constructor

    /// <summary>
    /// Order matters here: each service is constructed only after the services passed to it. The
    /// database comes first, then access control, audit trail and dashboard, and the observer comes
    /// last because it takes all four.
    /// </summary>
    private ServiceManager()
    {
      // Assigning _instance before building the services means that any code reached from these
      // constructors that reads Instance gets this object rather than starting a second
      // construction.
      _instance = this;
      _databaseService = new DatabaseService(new ReportingConnectionTester());
      _accessControlService = new AccessControlService(_databaseService);
      _auditTrailService = new AuditTrailService(_databaseService, _accessControlService);
      DashboardService = new BpiDashboardAccessService(_databaseService, _accessControlService);
      _databaseSettingsAuditTrailObserver = new DatabaseSettingsObserver(_databaseService, _auditTrailService,
                                                                         _accessControlService, DashboardService);
      _messageService = new MessageService();
    }

    #endregion

    public static ServiceManager Instance
    {
      get
      {
        // The first read constructs the singleton, and every later read returns the stored
        // instance.
        if (_instance == null)
        {
          _instance = new ServiceManager();
        }
        return _instance;
      }
    }

    #region Public

    /// <summary>
    /// Sets the window and menu managers, which also points the message service at the window
    /// manager's owner control, then builds AutoLogoffService. That constructor call reads
    /// DeviceAccessService, so the device-access service and its dependencies are created here if
    /// they were not read before. Each call replaces the auto-logoff service with a new one.
    /// </summary>
    public void InitializeAfterMainWindowIsShown(WindowManager windowManager, MenuManager menuManager)
    {
      WindowManager = windowManager;
      MenuManager = menuManager;
      AutoLogoffService = new AutoLogoffService(AccessControlService, DatabaseService, DeviceAccessService, windowManager);
    }

    #endregion

    #region IServiceManager Members

    public IAccessControlService AccessControlService
    {
      get { return _accessControlService; }
    }

    public IDatabaseService DatabaseService
    {
      get { return _databaseService; }
    }

    public ITopologyService TopologyService
    {
      get
      {
        if (_topologyService == null)
        {
          _topologyService = new TopologyService(_databaseService, AuditTrailService, _accessControlService);
        }
        return _topologyService;
      }
    }

    public IDeviceAccessService DeviceAccessService
    {
      get
      {
        if (_deviceAccessService == null)
        {
          _deviceAccessService = new DeviceAccessService(_databaseService, _accessControlService, OptionService);
          _deviceAccessService.AuditTrailService = AuditTrailService;
          _deviceAccessService.TopologyService = TopologyService;
        }
        return _deviceAccessService;
      }
    }

    public IOptionService OptionService
    {
      get
      {
        if (_optionService == null)
        {
          _optionService = new Jalvirio.Fdm.Common.OptionService.OptionService();
        }
        return _optionService;
      }
    }

    public IArchivService ArchivService
    {
      get
      {
        if (_archivService == null)
        {
          _archivService = new Jalvirio.Fdm.Common.ArchivService.ArchivService(OptionService, DatabaseService, TopologyService, AuditTrailService,
                                                            _accessControlService);
        }
        return _archivService;
      }
    }

    public IPrintService PrintService
    {
      get
      {
        if (_printService == null)
        {
          _printService = new Jalvirio.Fdm.Common.PrintService.PrintService(DatabaseService, OptionService, _accessControlService, _auditTrailService,
                                                        TopologyService);

          // Gives the print service the shared message service, which gets its owner control once
          // the window manager is set.
          _printService.MessageService = MessageService;
        }
        return _printService;
      }
    }

    public ITemplateService TemplateService
    {
      get
      {
        if (_templateService == null)
        {
          _templateService = new Jalvirio.Fdm.Common.TemplateService.TemplateService(_databaseService, _accessControlService, _auditTrailService,
                                                                 TopologyService);
          // Refresh runs only once, right after creation, and later reads return the template
          // service without refreshing it.
          _templateService.Refresh();
        }
        return _templateService;
      }
    }

    public IMessageService MessageService
    {
      get { return _messageService; }
    }

    public IDashboardAccessService DashboardService { get; private set; }

    /// <summary>
    /// Null until InitializeAfterMainWindowIsShown runs.
    /// </summary>
    public IAutoLogoffService AutoLogoffService { get; private set; }

    public ISettingsArchiveService SettingsArchiveService
    {
      get
      {
        if (_settingsArchiveService == null)
        {
          // Reading TemplateService here can trigger its creation and its initial Refresh.
          _settingsArchiveService = new SettingsArchiveService(_databaseService, OptionService, TemplateService,
                                                               TopologyService, _auditTrailService, _accessControlService);
        }
        return _settingsArchiveService;
      }
    }

    public IAuditTrailService AuditTrailService
    {
      get { return _auditTrailService; }
    }

    #endregion

    #region Internal

    internal WindowManager WindowManager
    {
      get { return _windowManager; }
      // Keeps the message service's owner control in step with the window manager: a non-null
      // manager supplies its OwnerControl, and null clears it.
      private set
      {
        _windowManager = value;
        if (_windowManager != null)
        {
          _messageService.OwnerControl = _windowManager.OwnerControl;
        }
        else
        {
          _messageService.OwnerControl = null;
        }
      }
    }

    private WindowManager _windowManager;

    internal MenuManager MenuManager { get; private set; }

    #endregion
  }
}
