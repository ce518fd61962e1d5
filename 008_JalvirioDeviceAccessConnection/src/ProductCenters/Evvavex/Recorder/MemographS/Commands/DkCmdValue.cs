namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
    using Jalvirio.DeviceAccess.Connection.Shared;

    /// <summary>
    /// <para>DK command value of Memograph-S to read out current stored data.</para>
    /// </summary>
    internal class DkCmdValue : RecorderBinaryCmdValue, IReadOutCmdValue {
        /// <summary>
        /// <para>Initializes a new instance of the <see cref="DkCmdValue"/> class with a result.</para>
        /// </summary>
        /// <param name="result">Byte result value needed by the base instance.</param>
        public DkCmdValue(byte[] result) : base(result) {
            this.Initialize();
        }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="DkCmdValue"/> class with a existing
        /// command value object to copy.</para>
        /// </summary>
        /// <param name="orig">Original channel object to copy.</param>
        private DkCmdValue(DkCmdValue orig) : base(orig) {
            this.Number = orig.Number;
            this.Data = orig.Data;
            this.BlockNotExists = orig.BlockNotExists;
            this.ExistMore = orig.ExistMore;
        }

        /// <summary>
        /// <para>Initilization logic.</para>
        /// </summary>
        private void Initialize() {
            this.PCIdAlreadyInUse = false;
            List<byte[]> dataFrames = this.Value<List<byte[]>>(typeof(DkCmdDataKey));
            if (dataFrames == null) {
                this.IsValid = false;
                return;
            }

            for (int i = 0; i < dataFrames.Count; i++) {
                ushort n;
                string ret;
                switch (i) {
                    case 0:
                        this.ExistMore = false;
                        ret = Encoding.Default.GetString(dataFrames[i]);
                        switch (ret) {
                            case "F":
                                break;
                            case "D":
                                this.ExistMore = true;
                                break;
                            default:
                                Logger.Error("DkCmdValue.Initialize Unknown DaCmdDataKey.ReturnCode.");
                                this.IsValid = false;
                                break;
                        }

                        break;
                    case 1:
                        if (!ushort.TryParse(Encoding.Default.GetString(dataFrames[i]), out n)) {
                            break;
                        }

                        this.Number = n;
                        break;
                    case 2:
                        this.Data = dataFrames[i];
                        if (this.Data == null) {
                            this.IsValid = false;
                        }

                        break;
                    default:
                        Logger.Error("DkCmdValue.Initialize Unknown Value.");
                        this.IsValid = false;
                        break;
                }
            }
        }

        /// <summary>
        /// <para>Gets or sets the data number of the payload (Archivefile # starting at 0).</para>
        /// </summary>
        public ushort Number {
            get; set;
        }

        /// <summary>
        /// <para>Gets or sets the payload data.</para>
        /// </summary>
        public byte[] Data {
            get; set;
        }

        /// <summary>
        /// <para>Gets or sets a value indicating whether there exist more payload data.</para>
        /// <para>true: more data of this year exists, false: this data is the last one.</para>
        /// </summary>
        public bool ExistMore {
            get; set;
        }

        /// <summary>
        /// <para>Gets or sets a value indicating whether there exist a client at this servers whick already used the PCKey.</para>
        /// <para>true: data could not read out from the current pc id so close the connection;
        /// false: continue normely.</para>
        /// </summary>
        public bool PCIdAlreadyInUse {
            get; set;
        }

        /// <summary>
        /// <para>Gets or sets a value indicating whether the block is already overwritten because of dk cmds asyncron to da cmds.</para>
        /// <para>true: block not exists anymore; false: block exists.</para>
        /// </summary>
        public bool BlockNotExists {
            get; set;
        }

        #region ICloneable Implementation

        /// <summary>
        /// <para>Creates a new object that is a copy of the current instance.</para>
        /// </summary>
        /// <returns>
        /// <para>A new object that is a copy of this instance.</para>
        /// </returns>
        public override object Clone() {
            return new DkCmdValue(this);
        }
        #endregion
    }
}
