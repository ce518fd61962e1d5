/*
 * Memograph S variant of the V command, which sends the access code from its base class as the
 * command text. VCmdValue overrides the base Initialize to read five string frames from the reply:
 * the return code, a program name, a version, a CPU number and an options field. The value stays
 * valid only if the base considers it valid and the program name, version and CPU number are all
 * non-empty.
 */
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.DeviceAccess.Communication.PCW;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands
{
    internal sealed class VCmd : VCmdBase
    {
        public VCmd(PCWCommunicationBase comm) : base(comm)
        {
        }

        protected override System.Type ResultType
        {
            get { return typeof(VCmdValue); }
        }

        protected override string Cmd
        {
            get { return AccessCode; }
        }
    }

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
            var tmpResult = Value<System.Collections.Generic.List<string>>(typeof(VCmdMemographSDataKeys));

            for (var i = 0; i < tmpResult.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        // Only the first character of the return-code frame is passed on.
                        InitialzeRtnCode(tmpResult[i][0]);                       
                        break;
                    case 1:
                        Programm = tmpResult[i];
                        break;
                    case 2:
                        // The first character of the frame is dropped, and a one-digit major part
                        // is then padded with a leading zero. For example, "_1.23" becomes "1.23"
                        // and then "01.23", while "_12.3" stays "12.3".
                        Version = tmpResult[i].Remove(0, 1);
                        // An empty version skips the padding; the final validity check then
                        // rejects the value.
                        if (string.IsNullOrEmpty(Version)) continue;

                        var tmpStr = Version.Split('.');
                        if ((tmpStr.Length > 0) && (tmpStr[0].Length < 2))
                            Version = "0" + Version;
                        break;
                    case 3:
                        CpuNr = tmpResult[i];
                        break;
                    case 4:
                        InitializeOptions(tmpResult[i]);
                        break;
                }
            }

            // Runs after all frames are read, so a missing frame 1, 2 or 3 leaves its field empty
            // and makes the value invalid.
            IsValid = IsValid && !(string.IsNullOrEmpty(Programm) || (string.IsNullOrEmpty(Version) || (string.IsNullOrEmpty(CpuNr))));
        }

        public override object Clone()
        {
            return new VCmdValue(this);
        }
    }
}
