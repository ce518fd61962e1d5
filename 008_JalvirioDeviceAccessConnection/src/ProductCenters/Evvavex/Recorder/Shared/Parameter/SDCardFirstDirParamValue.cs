using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
	/// <summary>
	/// First directory result
	/// </summary>
	internal sealed class SDCardFirstDirParamValue : ParamValueBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="result">Result</param>
		public SDCardFirstDirParamValue(byte[] result)
			: base(result)
		{
			Initialize();
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="noData">No Data Available</param>
		public SDCardFirstDirParamValue(bool noData)
            : base(new byte[0])
        {
            if (!noData)
            {
                AreDataAvailable = false;
            }
        }

        private SDCardFirstDirParamValue(SDCardFirstDirParamValue orig) : base(orig)
		{
			DirName = orig.DirName;
			AreDataAvailable = orig.AreDataAvailable;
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
					Logger.Error("SDCardFirstDirParamValue.Initialize Unknown Value.");
					return;
				}

                AreDataAvailable = true;
                DirName = System.Text.Encoding.ASCII.GetString(Result).TrimEnd('\0');
                IsValid = true;
			}
			catch (Exception e)
			{
                IsValid = false;
				Logger.Error("SDCardFirstDirParamValue Error. Message: ", e.Message);
			}
		}

        /// <summary>
        /// Directory
        /// </summary>
        public string DirName { get; private set; }

		/// <summary>
		/// Data available
		/// </summary>
		public bool AreDataAvailable { get; private set; }

		/// <summary>
		/// Creates a new Object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			return new SDCardFirstDirParamValue(this);
		}
	}
}
