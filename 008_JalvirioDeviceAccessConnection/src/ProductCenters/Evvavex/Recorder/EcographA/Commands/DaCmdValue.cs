/*
 * Turns the decoded byte answer of a binary readout command into typed fields. The constructor
 * passes the bytes to the base class, then Initialize takes the parts list stored under the
 * readout data key. By position, the parts give a return code that sets ExistMore, a number and a
 * data block. Unknown codes, extra parts and any exception clear IsValid rather than throw.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
    using System;
    using System.Text;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
    using Jalvirio.DeviceAccess.Communication.PCW.Shared;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the result of <see cref="DaCmd" />.
    /// </summary>
    internal class DaCmdValue : RecorderBinaryCmdValue, IReadOutCmdValue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DaCmdValue"/> class.
        /// </summary>
        /// <param name="result">The decoded bytes from <see cref="DaCmd"/>.</param>
        public DaCmdValue(byte[] result)
            : base(result)
        {
            // Runs after the base constructor has stored the result, because Initialize reads the
            // parts list through Value.
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DaCmdValue"/> class.
        /// </summary>
        /// <param name="orig">The original, to initialize a new instance from.</param>
        private DaCmdValue(DaCmdValue orig)
            : base(orig)
        {
            Number = orig.Number;
            Data = orig.Data;
            ExistMore = orig.ExistMore;
            PCIdAlreadyInUse = orig.PCIdAlreadyInUse;
        }

        public ushort Number { get; set; }

        public byte[] Data { get; set; }

        public bool ExistMore { get; set; }

        public bool PCIdAlreadyInUse { get; set; }

        /// <summary>
        /// A list such as {"D", "12", bytes} gives ExistMore true, Number 12 and Data set to those
        /// bytes. A fourth part would log an error and clear IsValid.
        /// </summary>
        private void Initialize()
        {
            try
            {
                PCIdAlreadyInUse = false;

                List<byte[]> list = Value<List<byte[]>>(typeof(PCWProtocolAdapter.DaCmdDataKey));

                for (int i = 0; i < list.Count; i++)
                {
                    // A null or empty part is logged and skipped, so the matching property keeps
                    // its earlier value, for example Number stays 0.
                    if (list[i] == null || list[i].Length <= 0)
                    {
                        Logger.Error(string.Format("DaCmdValue.Initialize entry (i={0}) empty or null.", i));
                        continue;
                    }

                    switch (i)
                    {
                        // The return code is decoded with Encoding.Default. "F" means the readout
                        // is finished, "D" means more parts can be read, and any other code clears
                        // IsValid.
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
                            ushort num;
                            // A number that fails to parse, for example "1x", is skipped without
                            // clearing IsValid, so Number keeps its previous value.
                            if (!ushort.TryParse(Encoding.Default.GetString(list[i]), out num))
                            {
                                continue;
                            }

                            Number = num;
                            break;

                        case 2:
                            // The data block is stored as it stands, with no decoding.
                            Data = list[i];

                            if (Data != null)
                            {
                                continue;
                            }

                            IsValid = false;

                            continue;
                        // Only three parts are expected, so any index from 3 upward marks the
                        // answer invalid.
                        default:
                            Logger.Error("DaCmdValue.Initialize Unknown Value.");
                            IsValid = false;
                            continue;
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception, such as a null list from Value, is logged and the answer is
                // marked invalid rather than thrown out of the constructor.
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
            return new DaCmdValue(this);
        }
    }
}
