/*
 * Looks up localized text, images and icons for a given culture from resource assemblies. Text
 * comes from a satellite assembly whose path is built from the executing assembly's directory and
 * the culture name. Images and icons come from one assembly loaded by name. Each ResourceManager
 * is created on first use and then cached, so the culture in effect at that moment decides which
 * satellite assembly serves all later text lookups.
 */
namespace Jalvirio.Fdm.Automatic.Resources
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Resources;

    public class FdmTrayIconResources
    {
        #region private fields
        /// <summary>
        /// Set on the first TextResManager read and never cleared, so a later CultureInfo change
        /// does not reload a different satellite assembly.
        /// </summary>
        private ResourceManager txtResManager;
        private ResourceManager imageResManager;
        /// <summary>
        /// Used twice: to find the satellite assembly's path and base name, and as the lookup
        /// culture in every Get call.
        /// </summary>
        private System.Globalization.CultureInfo cultureInfo;
        #endregion

        #region Resource keys
        public enum ResourceKeys
        {
            ImageKeyAppIcon,
            ImageKeyBuisyIcon,
            ImageKeyErrorIcon,
            TxtKeyOpen,
            TxtKeyClose,
            TxtKeyActive,
            TxtKeyInActive,
            TxtKeyExit,
            TxtKeyPrintOut,
            TxtKeyReadOut,
            TxtKeyExcelExport,
            TxtKeyBinaryExport,
            TxtKeyDeleteValues,
            TxtKeyTimeSynchronize,
            TxtKeyAutomaticService,
            TxtKeyApplication,
            TxtKeyLogView,
            TxtKeyErrorOccured,
            TxtKeyTrayIconTooltip,
            TxtKeyAutomaticNoDbAvailable,
            TxtKeyDabasebaseError,
            TxtKeyGeneralError,
            TxtKeyPdfExport,
            TxtKeyAccessRightsError
        }
        #endregion

        #region Consturctor
        public FdmTrayIconResources(System.Globalization.CultureInfo ci)
        {
            this.cultureInfo = ci;
        }
        #endregion

        #region Public methods and properties
        #region CultureInfo
        /// <summary>
        /// Changing this changes the lookup culture, but any already cached managers are kept.
        /// </summary>
        public System.Globalization.CultureInfo CultureInfo
        {
            get
            {
                return this.cultureInfo;
            }
            set
            {
                this.cultureInfo = value;
            }
        }
        #endregion

        #region TextResManager
        [Obsolete("Use direct resource call instead", false)]
        public ResourceManager TextResManager
        {
            get
            {
                if (this.txtResManager == null)
                {
                    // CodeBase is a file URI, so GetDirectoryName still yields URI form; new
                    // Uri(...).LocalPath turns it into a file system path.
                    string directoryName = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                    AssemblyName satelliteName = new AssemblyName();
                    object[] codeBaseParts = new object[4];
                    codeBaseParts[0] = new Uri(directoryName).LocalPath;
                    codeBaseParts[1] = "\\";
                    codeBaseParts[2] = this.cultureInfo;
                    codeBaseParts[3] = "\\Jalvirio.Fdm.Automatic.Resources.resources.dll";
                    // string.Concat calls ToString on the culture, so for de-DE this gives
                    // <dir>\de-DE\Jalvirio.Fdm.Automatic.Resources.resources.dll.
                    satelliteName.CodeBase = string.Concat(codeBaseParts);
                    // The base name also ends in the culture name, for example
                    // Jalvirio.Fdm.Automatic.Resources.Text.de-DE.
                    this.txtResManager = new ResourceManager("Jalvirio.Fdm.Automatic.Resources.Text." + this.cultureInfo, Assembly.Load(satelliteName));
                }
                return this.txtResManager;
            }
        }
        #endregion

        #region ImageResManager
        [Obsolete("Use direct resource call instead", false)]
        public ResourceManager ImageResManager
        {
            get
            {
                if (this.imageResManager == null)
                {
                    // Unlike text, images are loaded from the assembly by its display name rather
                    // than by a built path.
                    this.imageResManager = new ResourceManager("Jalvirio.Fdm.Automatic.Resources.Images", Assembly.Load("Jalvirio.Fdm.Automatic.Resources"));
                }
                return this.imageResManager;
            }
        }
        #endregion

        #region GetString
        [Obsolete("Use direct resource call instead", false)]
        public string GetString_(string key)
        {
            // ResourceManager.GetString returns null when the key is absent.
            return this.TextResManager.GetString(key, this.CultureInfo);
        }
        #endregion

        #region GetImage
        [Obsolete("Use direct resource call instead", false)]
        public Image GetImage_(string key)
        {
            // The "as" cast yields null when the key is missing or the stored object is not an
            // Image.
            return this.ImageResManager.GetObject(key, this.CultureInfo) as Image;
        }
        #endregion

        #region GetIcon
        [Obsolete("Use direct resource call instead", false)]
        public Icon GetIcon_(string key)
        {
            // Yields null for a missing key or for any resource that is not stored as an Icon,
            // such as a bitmap.
            return this.ImageResManager.GetObject(key, this.CultureInfo) as Icon;
        }
        #endregion

        #endregion
    }
}
