using System;
using System.Collections.Generic;
using System.Text;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
	/// <summary>
	/// SDCardSetFile parameter
	/// </summary>
	internal class SDCardSetFileParam : ParamBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="communication">Communication</param>
		/// <param name="sessionId">Session Id</param>
		/// <param name="fileName">File name</param>
		public SDCardSetFileParam(CDICommunicationBase communication, byte sessionId, string fileName)
			: base(communication)
		{
			SessionId = sessionId;

			if (String.IsNullOrEmpty(fileName))
			{
				throw new ArgumentNullException(fileName);
			}

		    FileName = fileName;
		}

		/// <summary>
		/// Session Identifier
		/// </summary>
		byte SessionId { get; set; }

		/// <summary>
		/// File name
		/// </summary>
		string FileName { get; set; }

		/// <summary>
		/// Info
		/// </summary>
		protected override CDIParameterInfo Info
			=> new CDIParameterInfo
			   {
				   ArrayId = 0,
				   ParamId = 0x0019,
				   BlockId = 0x64,
				   Instance = SessionId
			   };

		/// <summary>
		/// Data to send
		/// </summary>
		protected override byte[] SendData
		{
			get
			{
				var result = new List<byte>(Encoding.ASCII.GetBytes(FileName)) {0x00};
				return result.ToArray();
			}
		}
	}
}
