namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using Jalvirio.DeviceAccess.Communication.PCW.Shared;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

    /// <summary>
    /// Represents the result of <see cref="AckCmd" />.
    /// </summary>
    internal class AckCmdValue : RecorderBinaryCmdValue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AckCmdValue"/> class.
        /// </summary>
        /// <param name="bytes">The decoded bytes from <seealso cref="Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands.AckCmd" />.</param>
        /// <param name="readOutKey">The da or dk cmd key.</param>
        public AckCmdValue(byte[] bytes, ReadOutCmdKeys readOutKey)
            : base(bytes)
        {
            Initialize(readOutKey);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AckCmdValue"/> class.
        /// </summary>
        /// <param name="orig">The original, to initialize a new instance from.</param>
        private AckCmdValue(AckCmdValue orig)
            : base(orig)
        {
            Number = orig.Number;
            Data = orig.Data == null ? null : (byte[])orig.Data.Clone();
            ExistMore = orig.ExistMore;
        }

        /// <summary>
        /// Gets the number.
        /// </summary>
        /// <value>The number.</value>
        public int Number { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public byte[] Data { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [exist more].
        /// </summary>
        /// <value><c>true</c> if [exist more] else, <c>false</c>.</value>
        public bool ExistMore { get; set; }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="readOutKey">The da or dk cmd key.</param>
        private void Initialize(ReadOutCmdKeys readOutKey)
        {
            try
            {
                if (Result == null || Result.Length <= 0)
                {
                    ExistMore = true;
                    IsValid = false;
                    Number = -1;

                    return;
                }

                List<byte[]> list = readOutKey == ReadOutCmdKeys.DA
                    ? Value<List<byte[]>>(typeof(PCWProtocolAdapter.DaCmdDataKey))
                    : Value<List<byte[]>>(typeof(PCWProtocolAdapter.DkCmdDataKey));

                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null || list[i].Length <= 0)
                    {
                        Logger.Error(string.Format("DaCmdValue.Initialize entry (i={0}) empty or null.", i));
                        continue;
                    }

                    switch (i)
                    {
                        case 0:
                            ExistMore = false;
                            string tmp = Encoding.Default.GetString(list[i]);

                            switch (tmp)
                            {
                                case "F":
                                    continue;
                                case "D":
                                    ExistMore = true;
                                    continue;
                                default:
                                    Logger.Error("DaCmdValue.Initialize Unknown DaCmdDataKey.ReturnCode.");
                                    IsValid = false;
                                    continue;
                            }

                        case 1:
                            int num;
                            if (!int.TryParse(Encoding.Default.GetString(list[i]), out num))
                            {
                                continue;
                            }

                            Number = num;
                            break;
                        case 2:
                            Data = list[i];

                            if (Data != null)
                            {
                                continue;
                            }

                            IsValid = false;

                            continue;
                        default:
                            Logger.Error("DaCmdValue.Initialize Unknown Value.");
                            IsValid = false;
                            continue;
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error("DaCmdValue.Initialize General Error. " + exc);
                IsValid = false;
            }
        }

        /// <summary>
        /// Returns a clone.
        /// </summary>
        /// <returns>returns a clone</returns>
        public override object Clone()
        {
            return new AckCmdValue(this);
        }
    }
}
