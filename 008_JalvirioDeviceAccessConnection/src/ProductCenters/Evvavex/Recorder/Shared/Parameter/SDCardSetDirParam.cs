using System;
using System.Collections.Generic;
using System.Text;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
	/// <summary>
	/// SDCardSetDir parameter
	/// </summary>
	internal class SDCardSetDirParam : ParamBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="communication">Communication</param>
		/// <param name="sessionId">Session Id</param>
		/// <param name="dirName">Directory name</param>
		public SDCardSetDirParam(CDICommunicationBase communication, byte sessionId, string dirName)
			: base(communication)
		{
			SessionId = sessionId;

			if (String.IsNullOrEmpty(dirName))
			{
				throw new ArgumentNullException(dirName);
			}

            DirName = dirName;
		}

		/// <summary>
		/// Session Identifier
		/// </summary>
		byte SessionId { get; set; }

		/// <summary>
		/// Directory name
		/// </summary>
		string DirName { get; set; }

		/// <summary>
		/// Info
		/// </summary>
		protected override CDIParameterInfo Info
			=> new CDIParameterInfo
			   {
				   ArrayId = 0,
				   ParamId = 0x0016,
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
				var result = new List<byte>(Encoding.ASCII.GetBytes(DirName)) { 0x00 };
				return result.ToArray();
			}
		}
	}
}
