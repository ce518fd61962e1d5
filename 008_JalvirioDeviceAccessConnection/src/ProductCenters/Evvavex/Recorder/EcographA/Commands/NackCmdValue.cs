/*
 * Parses the bytes read after a NAK into the same read-out fields that DA and DK replies carry.
 * The base class keeps the bytes as Result, and Initialize picks the DA or DK entry layout from
 * the caller's key. It then sets ExistMore, Number and Data from the first three entries. Empty
 * replies, unknown return codes, extra entries and exceptions caught during parsing all mark the
 * value invalid.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Jalvirio.DeviceAccess.Communication.PCW.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
    internal class NackCmdValue : RecorderBinaryCmdValue
    {
        #region Konstruktoren
        public NackCmdValue(Byte[] bytes, ReadOutCmdKeys readOutKey)
            : base(bytes)
        {
            Initialize(readOutKey);
        }

        /// <summary>
        /// Used by Clone; Data is shared with the original, not copied.
        /// </summary>
        NackCmdValue(NackCmdValue orig)
            : base(orig)
        {
            Number = orig.Number;
            Data = orig.Data;
            ExistMore = orig.ExistMore;
        }
        #endregion

        #region Methoden
        void Initialize(ReadOutCmdKeys readOutKey)
		{
			try
			{
                // With no reply, Number is set to -1, ExistMore to true and IsValid to false
                // before any parsing.
                if ((this.Result == null) ||  (this.Result.Length <= 0))
                {
                    this.ExistMore = true;
                    this.IsValid = false;
                    this.Number = -1;
                    return;
                }

                // DA and DK replies are split with different key layouts; any key other than DA
                // uses the DK layout.
                List<Byte[]> unpackedByte = (readOutKey == ReadOutCmdKeys.DA)
                                            ? this.Value<List<Byte[]>>(typeof(PCWProtocolAdapter.DaCmdDataKey))
                                            : this.Value<List<Byte[]>>(typeof(PCWProtocolAdapter.DkCmdDataKey));

                for (Int32 i = 0; i < unpackedByte.Count; i++)
                {
                    // Null or empty entries are logged and skipped, so their property keeps its
                    // earlier value.
                    if ((unpackedByte[i] == null) || (unpackedByte[i].Length <= 0))
                    {
                        Logger.Error(string.Format("NackCmdValue.Initialize entry (i={0}) empty or null.", i));
                        continue;
                    }

                    switch (i)
                    {
						case 0: // PCWProtocolAdapter.DkCmdDataKey.ReturnCode
							{
                                this.ExistMore = false;
                                // For example, a first entry of "D" sets ExistMore true, "F"
                                // leaves it false, and "X" logs an error and marks the value
                                // invalid.
                                String returnCode = Encoding.Default.GetString(unpackedByte[i]);
                                switch (returnCode)
                                {
                                    case "F":
                                        {
                                            // Alle Geräte ausgelesen
                                        }
                                        break;
                                    case "D":
                                        {
                                            // Es existieren weitere Geräte
                                            this.ExistMore = true;
                                        }
                                        break;
                                    default:
                                        {
                                            Logger.Error("NackCmdValue.Initialize Unknown DaCmdDataKey.ReturnCode.");
                                            this.IsValid = false;
                                        }
                                        break;
                                }
							}
							break;
                        case 1:
                            {
                                Int16 number;
                                // A parse failure such as "abc", or "40000" beyond the Int16
                                // range, leaves Number unchanged; "42" sets it to 42.
                                if (!Int16.TryParse(Encoding.Default.GetString(unpackedByte[i]), out number))
                                {
                                    continue;
                                }
                                this.Number = number;
                            }
                            break;
                        case 2:
                            {
                                this.Data = unpackedByte[i];
                                if(this.Data == null)
                                {
                                    this.IsValid = false;
                                }
                            }
                            break;
						// A fourth or later entry marks the value invalid, but the loop still
						// processes the rest.
						default:
							{
								Logger.Error("NackCmdValue.Initialize Unknown Value.");
								this.IsValid = false;
							}
							break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during parsing is logged and turns the value invalid instead of
                // leaving the constructor.
                Logger.Error("DaCmdValue.Initialize General Error. " + ex);
                this.IsValid = false;
            }
		}
        #endregion

        #region Eigenschaften
        /// <summary>
        /// -1 after an empty reply; otherwise the parsed second entry, or 0 if nothing parsed.
        /// </summary>
        public Int16 Number
        {
            get;
            set;
        }

        public Byte[] Data
        {
            get;
            set;
        }

        /// <summary>
        /// Set to true for an empty reply as well as for return code "D".
        /// </summary>
        public Boolean ExistMore
        {
            get;
            set;
        } 

        #endregion

        #region IClonableCmdValue Members

        /// <summary>
        /// Returns a copy built by the private copy constructor.
        /// </summary>
        public override Object Clone()
        {
            return new NackCmdValue(this);
        }

        #endregion
    }
}
