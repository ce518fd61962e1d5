using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Automatic.WindowsService.Shared
{
    public class FdmAutomaticPathHelper : IDisposable
    {
        /// <summary>
        /// remote access local path for the ole data access
        /// </summary>
        private const string MappedDriveLetter = "O:";

        #region Static member
        private static readonly EventLogger logger = EventLogger.GetLogger(Settings.Default.Logger);

        #region Structures
        private struct NetResource
        {
            public int Scope;
            public int Type;
            public int DisplayType;
            public int Usage;
            public string LocalName;
            public string RemoteName;
            public string Comment;
            public string Provider;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        protected struct UNIVERSAL_NAME_INFO
        {
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpUniversalName;
        }
        #endregion
        #region Constants
        /// <summary>
        /// The local device is already connected to a network resource. 
        /// </summary>
        private const int ERROR_ALREADY_ASSIGNED = 85;

        /// <summary>
        /// The operation was successful.
        /// </summary>
        private const int NO_ERROR = 0;

        /// <summary>
        /// Currently-connected resources 
        /// </summary>
        private const int RESOURCE_CONNECTED = 0x00000001;

        /// <summary>
        /// All resources on the network 
        /// </summary>
        private const int RESOURCE_GLOBALNET = 0x00000002;

        /// <summary>
        /// Remembered (persistent) connections 
        /// </summary>
        private const int RESOURCE_REMEMBERED = 0x00000003;

        /// <summary>
        /// All resources 
        /// </summary>
        private const int RESOURCETYPE_ANY = 0x00000000;

        /// <summary>
        /// Disk resources 
        /// </summary>
        private const int RESOURCETYPE_DISK = 0x00000001;

        /// <summary>
        /// Print resources 
        /// </summary>
        private const int RESOURCETYPE_PRINT = 0x00000002;

        /// <summary>
        /// A connectable resource
        /// </summary>
        private const int RESOURCEUSAGE_CONNECTABLE = 0x00000001;

        /// <summary>
        /// a container resource
        /// </summary>
        private const int RESOURCEUSAGE_CONTAINER = 0x00000002;


        /// <summary>
        /// Generic (uninterpreted) resource 
        /// </summary>
        private const int RESOURCEDISPLAYTYPE_GENERIC = 0x00000000;

        /// <summary>
        /// Domain 
        /// </summary>
        private const int RESOURCEDISPLAYTYPE_DOMAIN = 0x00000001;

        /// <summary>
        /// Server 
        /// </summary>
        private const int RESOURCEDISPLAYTYPE_SERVER = 0x00000002;

        /// <summary>
        /// Share point 
        /// </summary>
        private const int RESOURCEDISPLAYTYPE_SHARE = 0x00000003;

        /// <summary>
        /// File 
        /// </summary>
        private const int RESOURCEDISPLAYTYPE_FILE = 0x00000004;

        /// <summary>
        /// Group 
        /// </summary>
        private const int RESOURCEDISPLAYTYPE_GROUP = 0x00000005;

        /// <summary>
        /// Update the user profile with the connection. 
        /// (Dialogs allowed) 
        /// </summary>
        private const int CONNECT_UPDATE_PROFILE = 0x00000001;

        /// <summary>
        /// Update the XP Network Neighbourhood list. 
        /// (No dialogs) 
        /// </summary>
        private const int CONNECT_UPDATE_RECENT = 0x00000002;

        /// <summary>
        /// The network connection should not be remembered.
        /// </summary>
        private const int CONNECT_TEMPORARY = 0x00000004;

        /// <summary>
        /// If the dwFlags parameter includes this flag and lpNetResource->dwType specifies RESOURCETYPE_UNKNOWN,
        /// the WNetAddConnection2 function displays a list of local resources that are not currently connected. 
        /// If the user selects one of the displayed resources,
        /// WNetAddConnection2 tries to establish a connection to it even if the user profile has a persistent connection to a different network resource
        /// using the same local name.
        /// </summary>
        private const int CONNECT_INTERACTIVE = 0x00000008;

        /// <summary>
        /// Always use supplied user name and password (never prompt the user)
        /// </summary>
        private const int CONNECT_PROMPT = 0x00000010;

        /// <summary>
        /// Redirect local devices each time that the user logs on. This flag is valid only if the lpLocalName member is a non-NULL value.
        /// </summary>
        private const int CONNECT_NEED_DRIVE = 0x00000020;
        #endregion
        #endregion
        /// <summary>
        /// initialize the file path helper and connect to the network drive (if path is not local)
        /// </summary>
        /// <param name="path"></param>
        /// <param name="localPath"></param>
        public FdmAutomaticPathHelper(string path, string localPath, FdmAutomaticSecurity security)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || IsLocalUNCPath(path))
                {
                    Path = localPath;
                    MappedPath = localPath;
                    return;
                }
                path = path.TrimEnd(new char[] { '\\' });
                if (!IsRemoteUNCPath(path))
                    return;
                Path = MappedPath = path;

                if (string.IsNullOrEmpty(Environment.UserName) || Environment.UserName.Equals("SYSTEM"))
                {
                    MappedPath = null;
                    logger.Error("FdmAutomaticPathHelper wrong service identity. Please stop the service and start it with the network credential: ");
                    return;
                }

                if (!security.IsValid)
                {
                    MappedPath = null;
                    logger.Error(
                        "FdmAutomaticPathHelper password or user name is not valid. UserName: " + security.UserName);
                    return;
                }

                // check ping
                string host = GetRemoteMachineName(path);
                if(string.IsNullOrEmpty(host) || !FdmAutomaticPingServer.Instance.IsRemoteAccessible(host))
                {
                    logger.Error(
                        string.Format("FdmAutomaticPathHelper can't connect remote machine (Name: {0})! Is unknown or unavailable!",host));
                    return;
                }

                MappedPath = Connect2UNCPath(path, security.UserName, security.Password);
                if (MappedPath == null)
                {
                    logger.Error("FdmAutomaticPathHelper can't connect the remote UNC path! Check password and user name: " + security.UserName);
                }

            }
            catch (Exception e)
            {
                logger.Error(e, "FdmAutomaticPathHelper error with initialization.");
            }
        }

        #region Public methods
        public string MappedPath { get; private set; }

        #endregion

        #region Properties
        private string Path { get; set; }
        #endregion

        #region Private methods
        /// <summary>
        /// find a not yet used network drive name
        /// </summary>
        /// <returns>unused network drive name</returns>
        private readonly List<string> driveNames = new List<string>();

        private string GetNextDriveName()
        {
            lock (driveNames)
            {
                var drives = DriveInfo.GetDrives();
                foreach (var drive in drives)
                {
                    if (!driveNames.Exists(dn => dn[0] == drive.Name[0]))
                    {
                        driveNames.Add(drive.Name);
                    }
                }

                var random = new System.Random();
                char nextDriveLetter = 'O';
                int count = 0;
                do
                {
                    nextDriveLetter = (char)random.Next((int)'E', (int)'Z');
                    if (count++ >= 21)
                    {
                        throw new Exception("FdmAutomaticPathHelper.GetDriveName error. Can't find a free drive name.");
                    }
                }
                while (driveNames.Exists(dn => dn[0] == nextDriveLetter));
                var driveLetter = string.Format("{0}:", nextDriveLetter);
                driveNames.Add(driveLetter);
                return driveLetter;
            }
        }

        [DllImport(@"mpr.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int WNetAddConnection2A(ref NetResource netresource, string password, string username, int flags);
        /// <summary>
        /// map the UNC path to a network drive
        /// </summary>
        /// <param name="path">UNC path</param>
        /// <param name="user">network user to open the unc path</param>
        /// <param name="password">network password</param>
        /// <returns>network drive name</returns>
        private string AddConnection(string path, string user, string password)
        {
            try
            {
                string driveName = GetNextDriveName();

                var netResource = new NetResource
                {
                    Scope = RESOURCE_GLOBALNET,
                    Type = RESOURCETYPE_DISK,
                    Usage = RESOURCEUSAGE_CONNECTABLE,
                    DisplayType = RESOURCEDISPLAYTYPE_SHARE,
                    LocalName = driveName,
                    RemoteName = path,
                    Comment = "",
                    Provider = ""
                };
                const int ERROR_ACCESS_DENIED = 5;
                const int ERROR_ALREADY_ASSIGNED = 85;
                const int ERROR_BAD_DEVICE = 1200;
                const int ERROR_BAD_DEVICE_TYPE = 66;
                const int ERROR_BAD_NET_NAME = 67;
                const int ERROR_BAD_PROFILE = 1206;
                const int ERROR_BAD_PROVIDER = 1204;
                const int ERROR_BUSY = 170;
                const int ERROR_CANCELLED = 1223;
                const int ERROR_CANNOT_OPEN_PROFILE = 1205;
                const int ERROR_DEVICE_ALREADY_REMEMBERED = 1202;
                const int ERROR_EXTENDED_ERROR = 1208;
                const int ERROR_INVALID_PASSWORD = 86;
                const int ERROR_NO_NET_OR_BAD_PATH = 1203;
                const int ERROR_NO_NETWORK = 1222;
                const int ERROR_LOGON_SESSION_EXISTS = 1312;

                int resultCode = WNetAddConnection2A(ref netResource, password, user, CONNECT_UPDATE_PROFILE);

                switch (resultCode)
                {
                    case NO_ERROR:
                    case ERROR_ALREADY_ASSIGNED:
                        reconnectCount = 0;
                        return driveName;
                    case ERROR_ACCESS_DENIED:
                        logger.Error("FdmAutomaticPathHelper.WNetAddConnection Access Denied. "); return null;
                    case ERROR_BAD_DEVICE:
                        logger.Error("FdmAutomaticPathHelper.WNetAddConnection Bad Device. "); return null;
                    case ERROR_BAD_DEVICE_TYPE:
                        logger.Error("FdmAutomaticPathHelper.WNetAddConnection Bad Device type. "); return null;
                    case ERROR_BAD_NET_NAME:
                        logger.Error("FdmAutomaticPathHelper.WNetAddConnection Bad Net Name. "); return null;
                    case ERROR_BAD_PROFILE:
                        logger.Error("FdmAutomaticPathHelper.WNetAddConnection Bad Profile. "); return null;
                    case ERROR_BAD_PROVIDER:
                        logger.Error("FdmAutomaticPathHelper.WNetAddConnection Bad Provider. "); return null;
                    case ERROR_BUSY:
                        logger.Error("FdmAutomaticPathHelper.WNetAddConnection Busy. "); return null;
                    case ERROR_CANCELLED:
                        logger.Error("FdmAutomaticPathHelper.WNetAddConnection Cancelled. "); return null;
                    case ERROR_CANNOT_OPEN_PROFILE:
                        logger.Error("FdmAutomaticPathHelper.WNetAddConnection Cannot open Profile. "); return null;
                    case ERROR_DEVICE_ALREADY_REMEMBERED:
                        logger.Warn("FdmAutomaticPathHelper.WNetAddConnection Device Already Remember. Remove the mapped drive and try again with a different drive name.");
                        reconnectCount++;
                        if (reconnectCount > 10)
                        {
                            logger.Error("FdmAutomaticPathHelper.WNetAddConnection Device Already Remember. Can't reconnect.");
                            reconnectCount = 0;
                            return null;
                        }
                        RemoveConnection(driveName);
                        return AddConnection(path, user, password);
                    case ERROR_EXTENDED_ERROR:
                        logger.Error("FdmAutomaticPathHelper.WNetAddConnection Extended Error. "); return null;
                    case ERROR_INVALID_PASSWORD:
                        logger.Error("FdmAutomaticPathHelper.WNetAddConnection Invalid Password. "); return null;
                    case ERROR_NO_NET_OR_BAD_PATH:
                        logger.Error("FdmAutomaticPathHelper.WNetAddConnection No Net or Bad Path. "); return null;
                    case ERROR_NO_NETWORK:
                        logger.Error("FdmAutomaticPathHelper.WNetAddConnection No Network. "); return null;
                    case ERROR_LOGON_SESSION_EXISTS:
                        logger.Error("FdmAutomaticPathHelper.WNetAddConnection The specified logon session does not exist. ");
                        return null;
                    default:
                        logger.Error(
                            "FdmAutomaticPathHelper.WNetAddConnection Can't connect the network drive. Error code: " +
                            resultCode);
                        return null;
                }
            }
            catch (Exception e)
            {
                logger.Error(string.Format("FdmAutomaticPathHelper.WNetAddConnection error while trying to connect to the unc path. Error: {0}", e));
                return null;
            }
        }

        
        /// <summary>
        /// remove a network drive name
        /// </summary>
        /// <param name="driveName">network drive name</param>
        /// <returns>is succesfull</returns>
        private int reconnectCount = 0;

        [DllImport(@"mpr.dll", EntryPoint = "WNetCancelConnection2", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int WNetCancelConnection2(string drivename, int flag, bool force);

        [DllImport("mpr", EntryPoint = "WNetGetUniversalName", CharSet = CharSet.Auto)]
        protected static extern int WNetGetUniversalName(string lpLocalPath, int dwInfoLevel, ref UNIVERSAL_NAME_INFO lpBuffer, ref int lpBufferSize);

        private bool RemoveConnection(string driveName)
        {
            lock (driveNames)
            {
                try
                {
                    int result = WNetCancelConnection2(driveName,
                        CONNECT_UPDATE_PROFILE,
                        true); //true: Forces the disconnection to occur, even if there are open files.
                    switch (result)
                    {
                        case NO_ERROR:
                            if (driveNames.Contains(driveName))
                                driveNames.Remove(driveName);
                            return true;
                        default:
                            logger.Error("FdmAutomaticPathHelper.RemoveConnection Can't disconnect the network drive. Error code: " + result);
                            return false;
                    }
                }
                catch (Exception e)
                {
                    logger.Error(string.Format("FdmAutomaticPathHelper.RemoveConnection Can't disconnect the network drive: Exception: {0}", e));
                    return false;
                }
            }
        }

        private string GetRemoteMachineName(string path)
        {
            if (!IsRemoteUNCPath(path))
                return null;
            path = path.TrimStart(new char[] { '\\' });
            return path.Substring(0, path.IndexOf("\\"));
        }

        /// <summary>
        /// is the path a UNC path to an other PC
        /// </summary>
        /// <param name="path">local path or UNC network path</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool IsRemoteUNCPath(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                    return false;

                string uncPath = Path2UNCPath(path);
                return !string.IsNullOrEmpty(uncPath) && !uncPath.StartsWith(@"\\" + Environment.MachineName,
                    StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception e)
            {
                logger.Error("Can't check whether this path is a remote path. {0}", e);
                return false;
            }
        }

        /// <summary>
        /// is the path a UNC path on this PC
        /// </summary>
        /// <param name="path">local path or UNC network path</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool IsLocalUNCPath(string path)
        {
            return (!string.IsNullOrEmpty(path))
                    && (path.StartsWith(@"\\" + Environment.MachineName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// convert a path to a UNC path
        /// </summary>
        /// <param name="path">local path or UNC path</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private string Path2UNCPath(string path)
        {
            try
            {
                return (string.IsNullOrEmpty(path)) ? path : Jalvirio.Shared.File.ShareCollection.PathToUnc(path);
            }
            catch (Exception e)
            {
                logger.Error("Can't convert the path to UNC path. {0}", e);
                return string.Empty;
            }
        }

        /// <summary>
        /// Establishes a connection to the remote machine using the UNC path and the Windows network credentials
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private string Connect2UNCPath(string uncPath, string user, string password)
        {
            try
            {
                if (string.IsNullOrEmpty(uncPath))
                    return null;

                return AddConnection(uncPath, user, password);
            }
            catch (Exception ex)
            {
                logger.Error("FdmAutomaticPathHelper.Connect2UNCPath. Error: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Disconnects a remote machine.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool DisconnectDrive()
        {
            try
            {
                if (string.IsNullOrEmpty(MappedPath) || !IsRemoteUNCPath(Path))
                    return true;

                return RemoveConnection(MappedPath);
            }
            catch (Exception e)
            {
                logger.Error(string.Format("FdmAutomaticPathHelper.DisconnectDrive. Exception: {0}", e));
            }

            return false;
        }
        #endregion
        #region Dispose
        public void Dispose()
        {
            DisconnectDrive();
        }
        #endregion
    }
}
