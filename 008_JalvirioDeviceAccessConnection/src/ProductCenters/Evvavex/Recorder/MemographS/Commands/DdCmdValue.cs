namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands {
    using System;
    using System.Collections.Generic;
    using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

    /// <summary>
    /// <para>DD command value of Memograph-S to read out the device header information of Memograph-S.</para>
    /// </summary>
    internal class DdCmdValue : RecorderCmdValue {
        /// <summary>
        /// <para>Initializes a new instance of the <see cref="DdCmdValue"/> class with a result.</para>
        /// </summary>
        /// <param name="result">String result value needed by the base instance.</param>
        public DdCmdValue(string result)
            : base(result) {
            this.Initialize();
        }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="DdCmdValue"/> class with a existing
        /// command value object to copy.</para>
        /// </summary>
        /// <param name="orig">Original channel object to copy.</param>
        private DdCmdValue(DdCmdValue orig)
            : base(orig) {
        }

        /// <summary>
        /// <para>Initilization logic.</para>
        /// </summary>
        private void Initialize() {
            List<string> dataFrames = this.Value<List<string>>(typeof(DdCmdDataKey));

            for (int i = 0; i < dataFrames.Count; i++) {
                switch (i) {
                    case 0:
                        int n;
                        if (!int.TryParse(dataFrames[i], out n) || (n == 0)) {
                            break;
                        }

                        Logger.Error("DdCmdValue.Initialize Unknown DdCmdDataKey.ReturnCode.");
                        this.IsValid = false;
                        break;
                    default:
                        Logger.Error("DdCmdValue.Initialize Unknown Value.");
                        this.IsValid = false;
                        break;
                }
            }
        }

        #region ICloneable Implementation

        /// <summary>
        /// <para>Creates a new object that is a copy of the current instance.</para>
        /// </summary>
        /// <returns>
        /// <para>A new object that is a copy of this instance.</para>
        /// </returns>
        public override object Clone() {
            return new DdCmdValue(this);
        }
        #endregion
    }
}
