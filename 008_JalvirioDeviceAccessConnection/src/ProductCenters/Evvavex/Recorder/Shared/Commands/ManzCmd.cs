/*
 * Sends the MANZ recorder command and turns its reply into a measurement count. The command class
 * supplies only the command text and the result type. The value class parses the reply as soon as
 * it is built. The reply's first field is a return code and its second is the count. Clone goes
 * through a private copy constructor.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Communication.PCW;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    /// <summary>
    /// Sets the display data. Not needed.
    /// </summary>
    internal sealed class ManzCmd : RecorderCmdBase
    {
        public ManzCmd(PCWCommunicationBase communication)
            : base(communication)
        {

        }

        #region Properties
        protected override Type ResultType { get { return typeof(ManzCmdValue); } }

        protected override string Cmd { get { return "MANZ"; } }
        #endregion
    }

    /// <summary>
    /// MANZ Command value.
    /// </summary>
    internal class ManzCmdValue : RecorderCmdValue
    {
        /// <summary>
        /// Parsing runs inside the constructor, so MeasurementCount and IsValid are final once the
        /// object exists.
        /// </summary>
        public ManzCmdValue(string result)
            : base(result)
        {
            Initialize();
        }

        /// <summary>
        /// Clone uses this copy constructor; the base copy is taken first, then the count is copied
        /// over.
        /// </summary>
        private ManzCmdValue(ManzCmdValue orig)
            : base(orig)
        {
            MeasurementCount = orig.MeasurementCount;
        }

        private void Initialize()
        {
            var data = Value<List<string>>(typeof(ManzCmdDataKeys));
            for (int i = 0; i < data.Count; i++)
            {
                switch (i)
                {
                    case 0: // Return Code
                        int l;
                        // Only the first character of the return code is read, so "0" and "05"
                        // both count as success. A first character that is not a digit leaves
                        // IsValid untouched.
                        if (int.TryParse(data[i][0].ToString(), out l))
                        {
                            if (l != 0)
                            {
                                Logger.Error("ManzCmdValue.Initialize ManzCmdDataKeys.ReturnCode Unknown.");
                                IsValid = false;
                            }
                        }
                        break;
                    case 1: // Messpunkte Count
                        // The count is reset before parsing, so a non-numeric field or one outside
                        // the ushort range (for example "70000") gives a count of 0 without
                        // marking the value invalid.
                        MeasurementCount = 0;
                        ushort result;
                        if(ushort.TryParse(data[i], out result))
                        {
                            MeasurementCount = result;
                        }
                        break;

                    // A reply with more than two fields is flagged invalid, but the first two
                    // fields are still used.
                    default:
                        Logger.Error("ManzCmdValue.Initialize ManzCmdDataKey Unknown.");
                        IsValid = false;
                        break;
                }
            }
        }

        #region Properties

        public ushort MeasurementCount { get; private set; }
        #endregion

        public override object Clone()
        {
            return new ManzCmdValue(this);
        }

    }
}
