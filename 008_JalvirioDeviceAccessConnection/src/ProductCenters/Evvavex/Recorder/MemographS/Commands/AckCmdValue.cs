namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

    /// <summary>
    /// <para>Ack command value of Archograph-m to read out last alarm.</para>
    /// </summary>
    internal class AckCmdValue : RecorderBinaryCmdValue {
        /// <summary>
        /// <para>Initializes a new instance of the <see cref="AckCmdValue"/> class with a result.</para>
        /// </summary>
        /// <param name="bytes">Byte result value needed by the base instance.</param>
        ///  <param name="readOutKey">DA or DK</param>
        public AckCmdValue(byte[] bytes, ReadOutCmdKeys readOutKey)
            : base(bytes) {
            this.Initialize(readOutKey);
        }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="AckCmdValue"/> class with a existing
        /// command value object to copy.</para>
        /// </summary>
        /// <param name="orig">Original channel object to copy.</param>
        private AckCmdValue(AckCmdValue orig)
            : base(orig) {
            this.Number = orig.Number;
            this.Data = (orig.Data == null) ? null : (byte[])orig.Data.Clone();
            this.ExistMore = orig.ExistMore;
        }

        /// <summary>
        /// <para>Initilization logic.</para>
        /// </summary>
        private void Initialize(ReadOutCmdKeys readOutKey) {
            try {
                if ((this.Result == null) || (this.Result.Length <= 0)) {
                    this.ExistMore = true;
                    this.IsValid = false;
                    this.Number = -1;
                    return;
                }

                List<byte[]> dataFrames = (readOutKey == ReadOutCmdKeys.DA)
                    ? this.Value<List<byte[]>>(typeof(DaCmdDataKey))
                    : this.Value<List<byte[]>>(typeof(DkCmdDataKey));

                for (int i = 0; i < dataFrames.Count; i++) {
                    if ((dataFrames[i] == null) || (dataFrames[i].Length <= 0)) {
                        Logger.Error(string.Format("DaCmdValue.Initialize entry (i={0}) empty or null.", i));
                        continue;
                    }

                    short n;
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
                                    Logger.Error("DaCmdValue.Initialize Unknown DaCmdDataKey.ReturnCode.");
                                    this.IsValid = false;
                                    break;
                            }

                            break;
                        case 1:
                            if (!short.TryParse(Encoding.Default.GetString(dataFrames[i]), out n)) {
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
                            Logger.Error("DaCmdValue.Initialize Unknown Value.");
                            this.IsValid = false;
                            break;
                    }
                }
            } catch (Exception e) {
                Logger.Error("DaCmdValue.Initialize General Error. " + e);
                this.IsValid = false;
            }
        }

        /// <summary>
        /// <para>Gets or sets the data number of the payload (Archivefile # starting at 0).</para>
        /// </summary>
        public short Number {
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

        #region ICloneable Implementation

        /// <summary>
        /// <para>Creates a new object that is a copy of the current instance.</para>
        /// </summary>
        /// <returns>
        /// <para>A new object that is a copy of this instance.</para>
        /// </returns>
        public override object Clone() {
            return new AckCmdValue(this);
        }

        #endregion
    }
}
