/*
 * Collects the licenses of one container keyed by product code, keeping a single license per code
 * and tracking the smallest code added as the root. The serial identity is fixed at construction,
 * and the list property returns a copy, so changing that list leaves the container untouched.
 */
using System;
using System.Collections.Generic;

namespace Com.Landezo.License.Dao {
	public class Container {
		private readonly IDictionary<long, ILicense> _licenses = new Dictionary<long, ILicense>();
		/// <summary>
		/// long.MaxValue marks that no license has been added yet, and RootProductCodeLicense
		/// returns null while it holds.
		/// </summary>
		private long _rootProductCode = long.MaxValue;

		public Container(string boxSerial, ushort boxMask, uint serialNumber, long telephoneId) {
			BoxSerial = boxSerial;
			BoxMask = boxMask;
			SerialNumber = serialNumber;
			TelephoneId = telephoneId;
		}

		/// <summary>
		/// For a repeated product code, the stored license is replaced only when it expires earlier
		/// than the new one; on a tie the stored one stays. Only a new code can lower the root, so
		/// adding codes 300, 120 and 500 leaves the root at 120.
		/// </summary>
		public void AddLicense(long productCode, ILicense lic) {
			if (_licenses.ContainsKey(productCode)) {
				var currentLic = _licenses[productCode];
				var comp = new ExpirationTimeComparer();
				var compResult = comp.Compare(currentLic, lic);
				if (compResult < 0) {
					_licenses[productCode] = lic;
				}
			} else {
				_licenses.Add(productCode, lic);
				if (productCode < _rootProductCode) {
					_rootProductCode = productCode;
				}
			}
		}

		public ILicense RootProductCodeLicense {
			get {
				ILicense lic;
				if (_rootProductCode != long.MaxValue && _licenses.TryGetValue(_rootProductCode, out lic)) {
					return lic;
				}
				return null;
			}
		}

		public ILicense GetProductCodeLicense(long productCode) {
			ILicense lic;
			if (_licenses.TryGetValue(productCode, out lic)) {
				return lic;
			}
			return null;
		}

		public IList<ILicense> Licenses {
			get { return new List<ILicense>(_licenses.Values); }
		}

		public string BoxSerial { get; private set; }

		public ushort BoxMask { get; private set; }

		public long TelephoneId { get; private set; }

		public uint SerialNumber { get; private set; }

		public long RootProductCode {
			get { return _rootProductCode; }
		}

		/// <summary>
		/// Orders by expiration, with a null ExpirationTime counting as latest, so an undated
		/// license is never replaced by a dated one. A null license counts as lowest.
		/// </summary>
		private class ExpirationTimeComparer : IComparer<ILicense> {
			public int Compare(ILicense x, ILicense y) {
				if (x == null && y == null) {
					return 0;
				}

				if (x == null) {
					return -1;
				}

				if (y == null) {
					return 1;
				}

				if (x.ExpirationTime == null && y.ExpirationTime == null) {
					return 0;
				}

				if (x.ExpirationTime == null) {
					return 1;
				}

				if (y.ExpirationTime == null) {
					return -1;
				}

				return DateTime.Compare((DateTime) x.ExpirationTime, (DateTime) y.ExpirationTime);
			}
		}
	}
}
