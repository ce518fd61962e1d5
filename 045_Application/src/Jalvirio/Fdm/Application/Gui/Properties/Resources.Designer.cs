namespace Jalvirio.Fdm.Application.Gui.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Jalvirio.Fdm.Application.Gui.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static Bitmap help
        {
            get { return (Bitmap)ResourceManager.GetObject("help", Culture); }
        }

        internal static Bitmap Marquee
        {
            get { return (Bitmap)ResourceManager.GetObject("Marquee", Culture); }
        }

        internal static Bitmap settings
        {
            get { return (Bitmap)ResourceManager.GetObject("settings", Culture); }
        }
    }
}
