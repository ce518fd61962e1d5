/*
 * Lazily created single instance that reads localized strings from the Strings resources for one
 * of two culture ids. The CultureInfo for the last requested culture is cached in the instance and
 * rebuilt only when a call asks for a different id. Any failure during a lookup is passed to the
 * event logger as fatal and thrown again, wrapped in an ApplicationException.
 */
#region

using System;
using System.Globalization;
using System.Resources;
using Jalvirio.DeviceAccess.Resources;
using Jalvirio.Shared.Logging;

#endregion

namespace Jalvirio.DeviceAccess.Connection.Shared
{
    /// <summary>
    /// DeviceResurceManager adapts the default ResourceManager to our needs
    /// </summary>
    public class DeviceResourceManager
    {
        #region enum's

        /// <summary>
        /// Values are Windows LCIDs and are cast straight to int for the CultureInfo constructor.
        /// </summary>
        public enum CultureKeys
        {
            de_DE = 1031,
            en_US = 1033
        }

        #endregion

        #region fields

        private static DeviceResourceManager instance;
        private CultureInfo cultureInfo;

        private readonly ResourceManager resManager = new ResourceManager(typeof (Strings));

        private readonly EventLogger logger = EventLogger.Instance;

        #endregion

        #region constructor's

        private DeviceResourceManager()
        {
        }

        #endregion

        #region methods

        public string GetString(string key, CultureKeys c)
        {
            try
            {
                // A null or empty key returns an empty string without touching the resources or
                // the cached culture.
                if (String.IsNullOrEmpty(key))
                {
                    return string.Empty;
                }
                // Reuses the cached culture when its LCID matches; false for useUserOverride keeps
                // the user's own regional settings out of it.
                if (cultureInfo == null || cultureInfo.LCID != (int) c)
                {
                    cultureInfo = new CultureInfo((int) c, false);
                }
                // ResourceManager falls back to parent and neutral cultures and returns null when
                // the key is found nowhere.
                return resManager.GetString(key, cultureInfo);
            }
            catch (Exception ex)
            {
                // The exception that logger.Fatal returns is the one thrown, with the original
                // error as its inner exception.
                throw logger.Fatal(new ApplicationException("DeviceResourceManager.GetString Key. ", ex));   
            }
        }

        #endregion

        #region properties

        public static DeviceResourceManager Instance
        {
            get
            {
                // The instance is created on the first read of Instance and reused after that.
                if (instance == null)
                {
                    instance = new DeviceResourceManager();
                }
                return instance;
            }
        }

        #endregion
    }
}
