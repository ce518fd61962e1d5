namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands {
    using System;
    using System.Collections.Generic;
    using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

    /// <summary>
    /// <para>DI command value of Memograph-S to operate with the Memograph-S.</para>
    /// </summary>
    internal class DiCmdValue : RecorderCmdValue {
        /// <summary>
        /// <para>Initializes a new instance of the <see cref="DiCmdValue"/> class with a result.</para>
        /// </summary>
        /// <param name="result">String result value needed by the base instance.</param>
        public DiCmdValue(string result)
            : base(result) {
            this.Initialize();
        }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="DiCmdValue"/> class with a existing
        /// command value object to copy.</para>
        /// </summary>
        /// <param name="orig">Original channel object to copy.</param>
        private DiCmdValue(DiCmdValue orig)
            : base(orig) {
            this.ExistValues = orig.ExistValues;
        }

        /// <summary>
        /// <para>Initilization logic.</para>
        /// </summary>
        private void Initialize() {
            List<string> dataFrames = this.Value<List<string>>(typeof(DiCmdDataKey));

            for (int i = 0; i < dataFrames.Count; i++) {
                switch (i) {
                    case 0:
                        int n;
                        if (!int.TryParse(dataFrames[i][0].ToString(), out n) || (n == 0)) {
                            break;
                        }
                        switch (n) {
                            case 1:
                                this.ExistValues = true;
                                break;
                            case 0:
                                this.ExistValues = false;
                                break;
                            default:
                                Logger.Error("DiCmdValue Unknown DiCmdDataKey Cmd.");
                                this.IsValid = false;
                                break;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// <para>Gets or sets a value indicating whether there exist values of the requested type.</para>
        /// </summary>
        public bool ExistValues {
            get; private set;
        }

        #region ICloneable Implementation

        /// <summary>
        /// <para>Creates a new object that is a copy of the current instance.</para>
        /// </summary>
        /// <returns>
        /// <para>A new object that is a copy of this instance.</para>
        /// </returns>
        public override object Clone() {
            return new DiCmdValue(this);
        }
        #endregion
    }
}
