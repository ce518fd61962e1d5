/*
 * Parses the text reply of the V command into the return code, program, version, CPU number and
 * options. It walks the entries that Value returns for the VCmdEcographCDataKeys layout, then
 * keeps the value valid only when the program, version and CPU number are all filled.
 */
using System;
using System.Collections.Generic;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands
{
	/// <summary>
	/// Transaction ID ? Cmd "V"     <address><program-nr><k control-value><cpu-ID>
	/// </summary>
	/// <version>2.1.2</version>
	/// <since>2.1.2</since>
	internal sealed class VCmdValue : VCmdBaseValue
	{	
		#region Contructor
		/// <summary>Initializes a new instance of the <see cref="VCmdValue"/> class.</summary>
		/// <param name="result">The result.</param>
		public VCmdValue(string result)
			: base(result) {
		}
		#endregion

		#region Method
		protected override void Initialize() {
			List<string> resultList = this.Value<List<string>>(typeof(VCmdEcographCDataKeys));
			for (int i = 0; i < resultList.Count; i++) {
                        switch (i) {
                            case 0:
                            // Only the first character of the first entry is passed on as the
                            // return code.
                            InitialzeRtnCode(resultList[i][0]);
                            break;
						case 1:
							Programm = resultList[i];
							break;
						case 2:
							// The first character is dropped, and a one-character major part gets
							// a leading zero: "V1.23" becomes "01.23", while "V12.3" stays "12.3".
							Version = resultList[i].Remove(0, 1);
							if (string.IsNullOrEmpty(Version)) 
								break;
							string[] split = Version.Split('.');
							if (split.Length <= 0 || split[0].Length >= 2) 
								break;
							Version = "0" + Version;
							break;
						case 3:
							CpuNr = resultList[i];
							break;
						case 4:
							InitializeOptions(resultList[i]);
							break;
					}
			}
			// Entries past the fifth are ignored; IsValid can only be lowered here, never raised.
			IsValid = IsValid && !string.IsNullOrEmpty(Programm) && !string.IsNullOrEmpty(Version) && !string.IsNullOrEmpty(CpuNr);
		}
        #endregion

		#region ICloneable
		public override object Clone() {
			return new VCmdValue(this);
		}
		#endregion

		#region private
		private VCmdValue(VCmdValue orig) : base(orig) {
		}
		#endregion
	}
}
