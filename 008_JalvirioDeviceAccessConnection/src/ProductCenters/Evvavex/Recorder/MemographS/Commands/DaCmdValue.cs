namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
    using Jalvirio.DeviceAccess.Connection.Shared;

    /// <summary>
    /// <para>DA command value of Memograph-S to read out current display values.</para>
    /// </summary>
    internal class DaCmdValue : RecorderBinaryCmdValue, IReadOutCmdValue {
        #region Constructors

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="DaCmdValue"/> class with a result.</para>
        /// </summary>
        /// <param name="result">Byte result value needed by the base instance.</param>
        public DaCmdValue(byte[] result) : base(result) {
            this.Initialize();
        }
        #endregion

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="DaCmdValue"/> class with a existing
        /// command value object to copy.</para>
        /// </summary>
        /// <param name="orig">Original channel object to copy.</param>
        private DaCmdValue(DaCmdValue orig) : base(orig) {
            this.Number = orig.Number;
            this.Data = orig.Data;
            this.ExistMore = orig.ExistMore;
            this.PCIdAlreadyInUse = orig.PCIdAlreadyInUse;
        }

        /// <summary>
        /// <para>Initilization logic.</para>
        /// </summary>
        private void Initialize() {
            try {
                this.PCIdAlreadyInUse = false;
                List<byte[]> dataFrames = this.Value<List<byte[]>>(typeof(DaCmdDataKey));
                if (dataFrames == null) {
                    this.IsValid = false;
                    return;
                }

                for (int i = 0; i < dataFrames.Count; i++) {
                    if ((dataFrames[i] == null) || (dataFrames[i].Length <= 0)) {
                        Logger.Error(string.Format("DaCmdValue.Initialize entry (i={0}) empty or null.", i));
                        continue;
                    }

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
                                    Logger.Error("DaCmdValue.Initialize Unknown DaCmdDataKey.ReturnCode.");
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

        #region ICloneable Implementation

        /// <summary>
        /// <para>Creates a new object that is a copy of the current instance.</para>
        /// </summary>
        /// <returns>
        /// <para>A new object that is a copy of this instance.</para>
        /// </returns>
        public override object Clone() {
            return new DaCmdValue(this);
        }
        #endregion
    }
}
