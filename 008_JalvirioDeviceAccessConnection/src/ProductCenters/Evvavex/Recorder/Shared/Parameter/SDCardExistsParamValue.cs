using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
	/// <summary>
	/// SD card exists result
	/// </summary>
	internal sealed class SDCardExistsParamValue : ParamValueBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="result">Result</param>
		public SDCardExistsParamValue(byte[] result)
			: base(result)
		{
		    IsAvailable = true;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="isAvailable">Is SD Card available</param>
		public SDCardExistsParamValue(bool isAvailable)
            : base(new byte[0])
        {
            IsAvailable = isAvailable;
        }

        private SDCardExistsParamValue(SDCardExistsParamValue orig) : base(orig)
		{
			IsAvailable = orig.IsAvailable;
		}

		/// <summary>
		/// Yes or no
		/// </summary>
		public bool IsAvailable { get; private set; }

		/// <summary>
		/// Creates a new Object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public override object Clone()
		{
			return new SDCardExistsParamValue(this);
		}
	}
}
