/*
 * Parses the text reply to the version query into program name, version, CPU number, return code
 * and options. The Initialize override walks the VCmdEcographCDataKeys split and hands the return
 * code and options to base helpers. At the end it keeps IsValid only when program, version and CPU
 * number are all present.
 */
#region Using Directives

using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using System;
using System.Collections.Generic;

#endregion Using Directives

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
    internal sealed class VCmdValue : VCmdBaseValue
    {
        public VCmdValue(string result)
            : base(result)
        {
        }

        private VCmdValue(VCmdValue orig)
            : base(orig)
        {
        }

        protected override void Initialize()
        {
            var values = Value<List<string>>(typeof(VCmdEcographCDataKeys));

            for (int i = 0; i < values.Count; i++)
            {
                // Positions without a case are skipped silently, without logging or touching
                // IsValid.
                switch (i)
                {
                    case (int)VCmdEcographCDataKeys.ReturnCode:
                        InitialzeRtnCode(values[i][0]);
                        continue;
                    case (int)VCmdEcographCDataKeys.Program:
                        Programm = values[i];
                        continue;
                    case (int)VCmdEcographCDataKeys.Version:
                        // The first character of the version entry is dropped, and a
                        // single-character major part gets a leading zero. For example, "x1.02"
                        // becomes "1.02" and then "01.02", while "x12.3" stays "12.3".
                        Version = values[i].Remove(0, 1);
                        if (!string.IsNullOrEmpty(Version))
                        {
                            var version = Version.Split(new[] { '.' });
                            if (version.Length > 0 && version[0].Length < 2)
                            {
                                Version = "0" + Version;
                            }
                        }

                        continue;
                    case (int)VCmdEcographCDataKeys.CpuNr:
                        CpuNr = values[i];
                        continue;
                    case (int)VCmdEcographCDataKeys.Option:
                        InitializeOptions(values[i]);
                        continue;
                }
            }

            // IsValid can only be narrowed here: a false value already set stays false.
            IsValid = IsValid && !(string.IsNullOrEmpty(Programm) ||
                        string.IsNullOrEmpty(Version) ||
                        string.IsNullOrEmpty(CpuNr));
        }

        public override object Clone()
        {
            return new VCmdValue(this);
        }
    }
}
