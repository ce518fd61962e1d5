using System.Collections.Generic;
using System.IO.Ports;
using System;
using Jalvirio.Shared.Logging;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands
{
	/// <summary>
	/// Defines the <see cref="DdCmdValue" />
	/// </summary>
	internal class DdCmdValue : RecorderCmdValue
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DdCmdValue"/> class.
		/// </summary>
		/// <param name="result">The result<see cref="string"/></param>
		public DdCmdValue(string result) : base(result)
		{
			Initialize();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DdCmdValue"/> class.
		/// </summary>
		/// <param name="orig">The orig<see cref="DdCmdValue"/></param>
		private DdCmdValue(DdCmdValue orig) : base(orig)
		{
		}
		#endregion
		#region Implementation

		/// <summary>
		/// The Initialize
		/// </summary>
		private void Initialize()
		{
			List<string> values = Value<List<string>>(typeof(DdCmdDataKey));
			for (int i = 0; i < values.Count; i++)
			{
				int result;
				switch (i)
				{
					case 0:
						if (Int32.TryParse(values[i], out result))
						{
							//free
							if (result != 0)
							{
								Logger.Error($"DdCmdValue.Initialize Unknown DdCmdDataKey.ReturnCode.");
								IsValid = false;
							}
						}
						break;
					default:
						Logger.Error($"DdCmdValue.Initialize Unknown Value.");
						IsValid = false;
						break;
				}
			}
		} 
		#endregion
		#region IClone

		/// <summary>
		/// Clone this object
		/// </summary>
		/// <returns>A copy of this object or a new object</returns>
		public override object Clone()
		{
			return new DdCmdValue(this);
		}
		#endregion
	}
}
