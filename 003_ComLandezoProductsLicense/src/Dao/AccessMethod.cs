/*
 * Describes how the CodeMeter runtime is reached, as an access option plus a server name. By
 * default it uses local access with an empty server name.
 */
using CodeMeter;

namespace Com.Landezo.License.Dao {
	public class AccessMethod {
		private const CmAccessOption DEFAULT_ID = CmAccessOption.CmAccessLocal;
		private const string DEFAULT_SERVER = "";

		public AccessMethod() : this(DEFAULT_ID, DEFAULT_SERVER) {
		}

		public AccessMethod(CmAccessOption id) : this(id, string.Empty) {
		}

		public AccessMethod(CmAccessOption id, string serverName) {
			Id = id;
			ServerName = serverName;
		}

		public CmAccessOption Id { get; set; }

		public string ServerName { get; set; }
	}
}
