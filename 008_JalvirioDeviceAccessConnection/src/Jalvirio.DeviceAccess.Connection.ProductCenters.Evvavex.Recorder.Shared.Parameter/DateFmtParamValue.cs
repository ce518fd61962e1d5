using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
	/// <summary>
	/// Date format result
	/// </summary>
	internal sealed class DateFmtParamValue : ParamValueBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="result">Result</param>
		public DateFmtParamValue(byte[] result)
			: base(result)
		{
			Initialize();
		}

		private DateFmtParamValue(DateFmtParamValue orig) : base(orig)
		{
			Format = orig.Format;
		}

		/// <summary>
		/// Parse result to known properties
		/// </summary>
		private void Initialize()
		{
			try
			{
				if (Result == null)
				{
					Logger.Error("DateFmtParamValue.Initialize Unknown Value.");
					return;
				}

			    IsValid = true;

				switch (Result[0])
				{
					case 0:
						Format = "DD.MM.YYYY";
						break;
					case 1:
						Format = "MM/DD/YYYY";
						break;
					case 2:
						Format = "YYYY-MM-DD";
						break;
					default:
						IsValid = false;
						break;
				}
			}
			catch (Exception e)
			{
                IsValid = false;
				Logger.Error("DateFmtParamValue Error. Message: ", e.Message);
			}
		}

		/// <summary>
		/// Format string
		/// </summary>
		public string Format { get; private set; }

		/// <summary>
		/// Creates a new Object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			return new DateFmtParamValue(this);
		}
	}
}
