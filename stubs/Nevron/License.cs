// Stand-in for Nevron Diagram (Nevron licensing): keeps the licence it is given; the stand-in draws nothing different with or without it.
namespace Nevron.Diagram
{
    public class NLicense
    {
        public NLicense(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }

    public class NLicenseManager
    {
        private static readonly NLicenseManager instance = new NLicenseManager();

        public static NLicenseManager Instance
        {
            get { return instance; }
        }

        public NLicense License { get; private set; }

        public bool LockLicense { get; set; }

        public void SetLicense(NLicense license)
        {
            if (!LockLicense)
                License = license;
        }
    }
}
