using System;
using System.Collections.Generic;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands
{
	/// <summary>
	/// Holds result of the <see cref="TagCmd"/>.
	/// </summary>
	/// <version>2.1.2</version>
	/// <since>2.1.2</since>
	internal class TagCmdValue : RecorderBinaryCmdValue
	{
		/// <summary>
		/// Initializes a new instance of TagCmdValue
		/// </summary>
		/// <param name="result">The result.</param>
		public TagCmdValue(byte[] result)
			: base(result)
		{
			Initialize();
		}

        public string Tag { get; private set; }

		/// <summary>
		/// Fill all values (the result stream) in the proper variables.
		/// </summary>
		private void Initialize()
		{
			List<byte[]> byteValues = Value<List<byte[]>>(typeof(TagCmdDataKeys));
			for (int i = 0; i < byteValues.Count; i++) {
				switch (i) {
					case 0:
						if (byteValues[i][0] > 0x30) {
							Logger.Error("TagCmdValue.Initialize Unknown Value == 0.");
							IsValid = false;
						}
						break;
					case 1:
						Tag = System.Text.Encoding.GetEncoding(850).GetString(byteValues[i]);
						break;
					default:
						Logger.Error("TagCmdValue.Initialize Unknown DbCmdDataKey.");
						IsValid = false;
						break;
				}
			}
		}
		#region  C L O N E
		/// <summary>
		/// Copy Constructor
		/// </summary>
		/// <param name="orig">Object to clone.</param>
		private TagCmdValue(TagCmdValue orig)
			: base(orig) {
			Tag = orig.Tag;
		}
				
		///<summary>
		/// Clones this TagCmdValue instance.
		///</summary>
		///<returns>
		/// A clone of this Instance.
		/// </returns>
		public override object Clone() {
			return new TagCmdValue(this);
		}
		#endregion
	}
}
