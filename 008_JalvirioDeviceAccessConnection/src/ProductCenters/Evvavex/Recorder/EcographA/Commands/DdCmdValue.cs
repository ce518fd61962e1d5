/*
 * Checks the text answer of a command that only reports a return code. The base class parses the
 * string, and Initialize reads the parts stored under the command's data key. Only the first part
 * is expected. A nonzero numeric code clears IsValid, while "0" or a non-numeric first part leaves
 * it as it is. Any further part is logged and also clears IsValid.
 */
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Communication.PCW.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
    /// <summary>
    /// Represents the result of <see cref="DdCmd" />.
    /// </summary>
    internal class DdCmdValue : RecorderCmdValue
    {
        public DdCmdValue(string result)
            : base(result)
        {
            // Runs after the base constructor has parsed the string, so the parts list is
            // available through Value.
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DdCmdValue"/> class.
        /// </summary>
        /// <param name="orig">The original, to initialize a new instance from.</param>
        private DdCmdValue(DdCmdValue orig)
            : base(orig)
        {
        }

        private void Initialize()
        {
            List<string> list = Value<List<string>>(typeof(PCWProtocolAdapter.DdCmdDataKey));

            for (int i = 0; i < list.Count; i++)
            {
                int tmp;

                switch (i)
                {
                    case 0:
                        // For example, "0" leaves the answer valid, and "3" logs an unknown return
                        // code and clears IsValid.
                        if (int.TryParse(list[i], out tmp) && tmp != 0)
                        {
                            switch (tmp)
                            {
                                case 0:
                                    break;

                                default:
                                    Logger.Error("DdCmdValue.Initialize Unknown DdCmdDataKey.ReturnCode.");
                                    IsValid = false;
                                    break;
                            }
                        }

                        break;
                    default:
                        // A list such as {"0", "x"} is valid at index 0 but is then marked invalid
                        // at index 1.
                        Logger.Error("DdCmdValue.Initialize Unknown Value.");
                        IsValid = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns a clone.
        /// </summary>
        /// <returns>returns a clone</returns>
        public override object Clone()
        {
            return new DdCmdValue(this);
        }
    }
}
