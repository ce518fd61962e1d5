/*
 * Builds reporting-server connection settings by finding an install directory in the 64-bit
 * registry, taking the first server.xml below it and reading its HTTP/1.1 connector port. If any
 * step fails or finds nothing, it falls back to an empty setting. Create is the entry point and
 * runs CreateReportSetting, SearchServerConfigFile and CreateReportSettingFromConfigFile in that
 * order. RestartServer stops and then starts a Windows service on this machine, but only when
 * Server is a local address. Equality, hashing and cloning treat the four properties as the whole
 * value, and count null strings as empty.
 */
using System;
using System.Globalization;
using System.IO;
using System.ServiceProcess;
using System.Xml;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Resources;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
  public class ReportingSetting : IReportingSetting, ICloneable
  {

    #region Public Properties

    public string Server { get; set; }

    public ushort Port { get; set; }

    public string ReadonlyUserName { get; set; }

    public string ReadonlyUserPassword { get; set; }

    #endregion

    #region Public Members

    public static ReportingSetting Create()
    {
      return CreateReportSetting();
    }

    /// <summary>
    /// Does nothing for an empty Server or a non-local host. Errors from the service lookup, stop
    /// or start are logged and not thrown, so the caller gets no failure signal.
    /// </summary>
    public void RestartServer()
    {
      try
      {
        if (!String.IsNullOrEmpty(Server) && NetworkAccess.IsLocalIpAddress(Server))
        {
          ServiceController[] services = ServiceController.GetServices();
          ServiceController serviceController = null;
          foreach (ServiceController service in services)
          {
            if (String.Equals(service.ServiceName, TOMCAT_SERVICE_NAME, StringComparison.OrdinalIgnoreCase))
            {
              serviceController = service;
              break;
            }
          }

          if (serviceController == null)
            return;

          // Each wait is bounded by ServiceTimeout. If the wait times out, WaitForStatus throws,
          // control jumps to the catch, and the start below is skipped.
          if (serviceController.Status != ServiceControllerStatus.Stopped)
          {
            serviceController.Stop();
            serviceController.WaitForStatus(ServiceControllerStatus.Stopped, ServiceTimeout);
          }

          // Reached both when the service was already stopped and after a successful stop, so a
          // stopped service is always started.
          if (serviceController.Status == ServiceControllerStatus.Stopped)
          {
            serviceController.Start();
            serviceController.WaitForStatus(ServiceControllerStatus.Running, ServiceTimeout);
          }
        }
      }
      catch (Exception e)
      {
        Logger.Error(e, String.Format(CultureInfo.InvariantCulture, "Error when restarting the reporting service on {0}.", Server));
      }
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj))
        return false;

      if (ReferenceEquals(this, obj))
        return true;

      if (obj.GetType() != GetType())
        return false;

      return Equals((ReportingSetting)obj);
    }

    /// <summary>
    /// Mixes the four properties with the multiplier 397. The unchecked block makes overflow wrap
    /// instead of throw. Nulls hash as empty strings, which matches Equals, so a null Server and an
    /// empty Server give equal objects with equal hashes.
    /// </summary>
    public override int GetHashCode()
    {
      unchecked
      {
        int result = (Server ?? string.Empty).GetHashCode();
        result = (result * 397) ^ Port.GetHashCode();
        result = (result * 397) ^ (ReadonlyUserName ?? string.Empty).GetHashCode();
        result = (result * 397) ^ (ReadonlyUserPassword ?? string.Empty).GetHashCode();
        return result;
      }
    }

    /// <summary>
    /// Copies the four property values into a new instance, so later changes to one object's
    /// properties don't affect the other.
    /// </summary>
    public object Clone()
    {
      return new ReportingSetting
      {
        Server = Server,
        Port = Port,
        ReadonlyUserName = ReadonlyUserName,
        ReadonlyUserPassword = ReadonlyUserPassword
      };
    }

    #endregion

    #region Private Members

    /// <summary>
    /// Any exception, such as a missing directory or malformed XML, is logged and yields a default
    /// instance with null Server and port 0, so Create never returns null.
    /// </summary>
    private static ReportingSetting CreateReportSetting()
    {
      try
      {
        string path = Registry64.GetRegKey64(@"SOFTWARE\Landezo+Dradalio\BPIFrameApplication", "InstallDir");
        if (!String.IsNullOrEmpty(path))
        {
          string serverConfig = SearchServerConfigFile(path);
          if (!String.IsNullOrEmpty(serverConfig))
          {
            ReportingSetting reportingSetting = CreateReportSettingFromConfigFile(serverConfig);
            if (reportingSetting != null)
            {
              return reportingSetting;
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logger.Exception("Exception when determining the TOMCAT location.", ex);
      }

      return new ReportingSetting();
    }

    /// <summary>
    /// Searches every subdirectory. When there are several matches, the first entry from
    /// Directory.GetFiles wins, and the order of that array is not specified.
    /// </summary>
    private static string SearchServerConfigFile(string rootPath)
    {
      string[] ret = Directory.GetFiles(rootPath, "server.xml", SearchOption.AllDirectories);
      if (ret.Length > 0)
      {
        return ret[0];
      }

      return String.Empty;
    }

    private static ReportingSetting CreateReportSettingFromConfigFile(string configFile)
    {
      XmlDocument xmlConfig = new XmlDocument();
      xmlConfig.Load(configFile);

      if (xmlConfig.DocumentElement != null)
      {
        // The // XPath finds a Connector anywhere in the document, and only the first one with
        // protocol HTTP/1.1 counts. A missing attribute, or a value outside 0 to 65535 such as
        // 70000, fails TryParse and gives null.
        XmlNode httpPortXmlNode = xmlConfig.DocumentElement.SelectSingleNode("//Connector[@protocol='HTTP/1.1']/@port");
        ushort port;
        if (httpPortXmlNode != null && ushort.TryParse(httpPortXmlNode.Value, out port))
        {
          return new ReportingSetting { Port = port, Server = LOCAL_HOST };
        }
      }

      return null;
    }

    /// <summary>
    /// Only called from Equals(object) after the type check, so other is non-null. String.Equals
    /// here is ordinal and case-sensitive, so "Host" and "host" differ.
    /// </summary>
    private bool Equals(ReportingSetting other)
    {
      return String.Equals(Server ?? string.Empty, other.Server ?? string.Empty) && Port == other.Port && String.Equals(ReadonlyUserName ?? string.Empty, other.ReadonlyUserName ?? string.Empty) && String.Equals(ReadonlyUserPassword ?? string.Empty, other.ReadonlyUserPassword ?? string.Empty);
    }

    #endregion

    #region Fields and Constants

    private const string LOCAL_HOST = "localhost";
    private static readonly EventLogger Logger = EventLogger.Instance;

    /// <summary>
    /// Five minutes, applied separately to the stop wait and the start wait.
    /// </summary>
    private static readonly TimeSpan ServiceTimeout = new TimeSpan(0, 5, 0);
    private const string TOMCAT_SERVICE_NAME = "FrameApplicationTomcat";

    #endregion
  }
}
