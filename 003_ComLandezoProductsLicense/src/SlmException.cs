using System;

namespace Com.Landezo.License {
	/// <summary>
	/// An SLM licensing error: Code is the SLM error code (e.g. "SLM-A0", see ErrorCodeEnum).
	/// </summary>
	public class SlmException : Exception {
		public SlmException(string code, string message) : this(code, message, null) {
		}

		public SlmException(string code, string message, Exception innerException) : base(message, innerException) {
			Code = code;
		}

		public string Code { get; private set; }
	}
}
