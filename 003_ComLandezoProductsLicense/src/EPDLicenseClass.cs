/*
 * Defines exactly three license-class values, with ids 1, 2 and 3 and their default texts. The
 * private constructor keeps other code from creating more of them, and Translation always returns
 * an empty string.
 */
namespace Com.Landezo.License
{
    public class EPDLicenseClass : EPDEnum
    {
        public const string TRANSLATION_PREFIX = "slm.epd.licenseclass.";

        public static readonly EPDLicenseClass EH_SOFTWARE = new EPDLicenseClass(1, "Northwind Software product");
        public static readonly EPDLicenseClass LABELED_TO = new EPDLicenseClass(2, "Northwind Software labeled to third party");
        public static readonly EPDLicenseClass LABELED_FROM = new EPDLicenseClass(3, "Northwind Software labeled from third party");

        private EPDLicenseClass(int id, string defaultText)
            : base(id, defaultText)
        { }

        /// <summary>
        /// Maps an id back to its shared instance. Zero, negative ids and any id above 3 give null,
        /// which GetEPD passes on to its own caller.
        /// </summary>
        public static EPDLicenseClass ById(int id)
        {
            switch (id)
            {
                case 1:
                    return EH_SOFTWARE;
                case 2:
                    return LABELED_TO;
                case 3:
                    return LABELED_FROM;
                default:
                    return null;
            }
        }

        public override string Translation
        {
            get
            {
                return string.Empty;
            }
        }
    }
}
