/*
 * Lists the error codes as static instances, each pairing a string id with an English message. The
 * private constructor keeps the set closed, so codes are compared by reference or by Id. Ids are
 * strings such as SLM-A14 or API-262.
 */
using System.Resources;
using Com.Landezo.License.Properties;

namespace Com.Landezo.License {
	/// <summary>
	/// Enumeration of SLM error codes.
	/// </summary>
	public class ErrorCodeEnum  {
		/// <summary>
		/// Success marker, whose id is "0" rather than an SLM- or API- code.
		/// </summary>
		public static readonly ErrorCodeEnum NO_ERROR = new ErrorCodeEnum("0", "no error occured");

		public static readonly ErrorCodeEnum UNEXPECTED = new ErrorCodeEnum("SLM-A0", "Unexpected Error");
		public static readonly ErrorCodeEnum LICENSE_INVALID = new ErrorCodeEnum("SLM-A14",
		                                                                         "The verification of the activated license failed. The current configuration of the computer client no longer matches the client configuration.");

		public static readonly ErrorCodeEnum LICENSE_EXPIRED = new ErrorCodeEnum("SLM-A15",
		                                                                         "The verification of the activated payware license failed. The license is expired!");
		public static readonly ErrorCodeEnum LICENSE_LOCKED = new ErrorCodeEnum("SLM-A17", "License Container Locked");
		/// <summary>
		/// Shares SLM-A8 with the SlmException that EHFileHandler throws when no container is
		/// found, so that id alone does not tell the two cases apart.
		/// </summary>
		public static readonly ErrorCodeEnum LICENSE_REMOTE_ACCESS_DENIED = new ErrorCodeEnum("SLM-A8",
		                                                                                      "Accessing a local license (license quantity = 0) located on a Windows Server operating system via remote desktop is not allowed.");
		public static readonly ErrorCodeEnum LICENSE_ALREADY_ACTIVATED = new ErrorCodeEnum("API-262",
		                                                                                   "license already activated");
		public static readonly ErrorCodeEnum LICENSE_ALREADY_EXISTS = new ErrorCodeEnum("API-266",
		                                                                                "imported license already exists");

		private ErrorCodeEnum(string id, string errorText) {
			Id = id;
			ErrorText = errorText;
		}

		/// <summary>
		/// Gets the static text of this error code
		/// </summary>
		public string ErrorText { get; private set; }

		/// <summary>
		/// Gets Id of this error code.
		/// </summary>
		public string Id { get; private set; }
	}
}
