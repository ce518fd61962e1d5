/*
 * Pairs an ILicense with a CodeMeter HCMSysEntry handle, both set once in the constructor and
 * read-only afterwards.
 */
using Com.Landezo.License.Dao;
using CodeMeter;

namespace Com.Landezo.License {
	public class FloatingLicenseToken : IFloatingLicenseToken {
		public FloatingLicenseToken(ILicense license, HCMSysEntry handle) {
			License = license;
			Handle = handle;
		}

		public HCMSysEntry Handle { get; private set; }

		public ILicense License { get; private set; }
	}
}
