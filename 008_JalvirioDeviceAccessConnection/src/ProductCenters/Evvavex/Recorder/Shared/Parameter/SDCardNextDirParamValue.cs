using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
	/// <summary>
	/// Next directory result
	/// </summary>
	internal sealed class SDCardNextDirParamValue : ParamValueBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="result">Result</param>
		public SDCardNextDirParamValue(byte[] result)
			: base(result)
		{
			Initialize();
		}

		/// <summary>
		/// Constructor
		/// </summary>
        /// <param name="existsMore">Another directory exists</param>
		public SDCardNextDirParamValue(bool existsMore)
            : base(new byte[0])
		{
            ExistsMore = existsMore;
		    IsValid = true;
		}

		private SDCardNextDirParamValue(SDCardNextDirParamValue orig) : base(orig)
		{
			ExistsMore = orig.ExistsMore;
			DirName = orig.DirName;
		}

		/// <summary>
		/// Parse result to known properties
		/// </summary>
		private void Initialize()
		{
			try
			{
				if (Result == null || Result.Length <= 0)
				{
					IsValid = false;
					Logger.Error("SDCardNextDirParamValue.Initialize Unknown Value.");
					return;
				}

				ExistsMore = true;
                DirName = System.Text.Encoding.ASCII.GetString(Result);
                IsValid = true;
			}
			catch (Exception e)
			{
                IsValid = false;
				Logger.Error("SDCardNextDirParamValue Error. Message: ", e.Message);
			}
		}

		/// <summary>
		/// Another directory exists
		/// </summary>
		public bool ExistsMore { get; private set; }

		/// <summary>
		/// Directory
		/// </summary>
		public string DirName { get; private set; }
		/// <summary>
		/// Creates a new Object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			return new SDCardNextDirParamValue(this);
		}
	}
}
