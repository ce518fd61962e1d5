/*
 * Parses the text reply of the V command into the return code, program, version, CPU number and
 * options, using the VCmdEcographCDataKeys layout through Value. The fields and helpers it fills
 * come from VCmdBaseValue. The value stays valid only when the program, version and CPU number all
 * end up non-empty.
 */
using System;
using System.Collections.Generic;

using Jalvirio.DeviceAccess.Communication.PCW.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
    internal sealed class VCmdValue : VCmdBaseValue
	{
		#region Konstruktoren
		public VCmdValue(String result)
            : base(result)
		{
		}

        VCmdValue(VCmdValue orig)
			: base(orig)
		{
		}
		#endregion

		#region Methoden
        protected override void Initialize()
		{
            List<String> unpackedString = this.Value<List<String>>(typeof(PCWProtocolAdapter.VCmdEcographCDataKeys));
			for (Int32 i = 0; i < unpackedString.Count; i++)
			{
				switch (i)
				{
                    case 0: // VCmdEcographCDataKeys.RtnCode
						{
                            // Only the first character of the entry is used as the return code.
                            this.InitialzeRtnCode(unpackedString[i][0]);
						}
						break;
                    case 1: // VCmdEcographCDataKeys.Programm
						{
							this.Programm = unpackedString[i];
						}
						break;
                    case 2: // VCmdEcographCDataKeys.Version
                        {
                            // ersten stelle wird ignoriert
                            this.Version = unpackedString[i].Remove(0, 1);

                            if (String.IsNullOrEmpty(this.Version))
                            {
                                break;
                            }
                            
                            // A one-character major part gets a leading zero: "V2.05" gives "2.05"
                            // and then "02.05", while "V10.1" stays "10.1".
                            String[] values = this.Version.Split('.');
                            if (values.Length > 0 && values[0].Length < 2)
                            {
                                this.Version = "0" + this.Version;
                            }
                        }
                        break;
                    case 3: // VCmdEcographCDataKeys.CpuNr
						{
							this.CpuNr = unpackedString[i];
						}
						break;
					case 4: // VCmdEcographCDataKeys.Options
						{
                            this.InitializeOptions(unpackedString[i]);
						}
                        break;
                    // Entries after the options are ignored without affecting validity.
                    default:
                        {
                        }
                        break;
				}
			}

            // An invalid state set earlier is never restored here, and a missing program, version
            // or CPU number also makes the value invalid.
            this.IsValid = this.IsValid
                            && !String.IsNullOrEmpty(this.Programm)
                            && !String.IsNullOrEmpty(this.Version)
                            && !String.IsNullOrEmpty(this.CpuNr);
		}
		#endregion

        #region IClonableCmdValue Members

        public override object Clone()
        {
            return new VCmdValue(this);
        }

        #endregion
    }
}
