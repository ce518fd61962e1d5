/*
 * Groups the containers of one activation id, keyed by their box mask and serial number, and hands
 * callers a copied list.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Com.Landezo.License.Dao {
	public class ActivationSchema {
		private readonly string _actId;

		private readonly IDictionary<string, Container> _containers = new Dictionary<string, Container>();

		public ActivationSchema(string actId) {
			_actId = actId;
		}

		public Container AddContainer(ushort boxMask, uint serialNumber, long telephoneId) {
			// The key is mask and serial joined by a dash in invariant culture, so mask 3 and
			// serial 1234567 give "3-1234567". Adding the same pair twice makes Dictionary.Add
			// throw ArgumentException.
			var boxSerial = string.Format(CultureInfo.InvariantCulture, "{0}-{1}", boxMask, serialNumber);

			var container = new Container(boxSerial, boxMask, serialNumber, telephoneId);
			_containers.Add(boxSerial, container);
			return container;
		}

		public IList<Container> Containers {
			get { return new List<Container>(_containers.Values); }
		}
	}
}
