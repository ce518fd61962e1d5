using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Communication.PCW.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
    /// <summary>
    /// Represents the result of <see cref="DiCmd" />.
    /// </summary>
    internal class DiCmdValue : RecorderCmdValue
    {
        public DiCmdValue(string result)
            : base(result)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiCmdValue"/> class.
        /// </summary>
        /// <param name="orig">The original, to initialize a new instance from.</param>
        private DiCmdValue(DiCmdValue orig)
            : base(orig)
        {
            ExistValues = orig.ExistValues;
        }

        /// <summary>
        /// Gets a value indicating whether the recorder already has values to transmit or not.
        /// </summary>
        public bool ExistValues { get; private set; }

        private void Initialize()
        {
            List<string> list = Value<List<string>>(typeof (PCWProtocolAdapter.DiCmdDataKey));

            for (int i = 0; i < list.Count; i++)
            {
                int tmp;

                switch (i)
                {
                    case 0:
                        if (int.TryParse(list[i][0].ToString(), out tmp) && tmp != 0)
                        {
                            switch (tmp)
                            {
                                case 1:
                                    ExistValues = true;
                                    break;
                                case 0:
                                    ExistValues = false;
                                    break;
                                default:
                                    Logger.Error("DiCmdValue Unknown DiCmdDataKey Cmd.");
                                    IsValid = false;
                                    break;
                            }
                        }

                        break;
                    default:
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
            return new DiCmdValue(this);
        }
    }
}
