/*
 * Parsed V command result for this recorder, extending VCmdBaseValue with its own reading of the
 * options string. Each option character is read as a digit code and mapped to a RecorderOptionKeys
 * entry.
 */
using System;
using System.Linq;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Commands
{
    /// <summary>
    /// Implements V from a <see cref="RecorderDevice"/>
    /// </summary>
    internal sealed class VCmdValue : VCmdBaseValue
    {
        public VCmdValue(string result)
                : base(result)
        { }
        private VCmdValue(VCmdValue orig)
            : base(orig)
        { }

        /// <summary>
        /// Runs the base handling first, then reads options character by character. Each digit is
        /// an option code, not a bit flag: "03" adds Slot1_AnalogCard and CommCard.
        /// </summary>
        protected override void InitializeOptions(string options)
        {
            base.InitializeOptions(options);

            for (int i = 0; i < options.Length; i++)
            {
                int opt;
                // Parsing one character succeeds only for the digits 0 to 9, so any other
                // character is skipped without logging. The opt >= 0 test can never fail for a
                // single digit.
                if (Int32.TryParse(options[i].ToString(), out opt) && opt >= 0)
                {
                    switch (opt)
                    {
                        // Hex case labels 0x00 to 0x05 equal the digits 0 to 5.
                        case 0x00:
                            this.Options.Add(RecorderBasicSettings.RecorderOptionKeys.Slot1_AnalogCard);
                            break;
                        case 0x01:
                            this.Options.Add(RecorderBasicSettings.RecorderOptionKeys.Slot2_AnalogCard);
                            break;
                        case 0x02:
                            this.Options.Add(RecorderBasicSettings.RecorderOptionKeys.Slot3_DigitalCard_3Inputs);
                            break;
                        case 0x03:
                            this.Options.Add(RecorderBasicSettings.RecorderOptionKeys.CommCard);
                            break;
                        case 0x04:
                            this.Options.Add(RecorderBasicSettings.RecorderOptionKeys.DisplayTyp);
                            break;
                        case 0x05:
                            this.Options.Add(RecorderBasicSettings.RecorderOptionKeys.Screensaver);
                            break;
                        // The digits 6 to 9 are logged and mark the whole value invalid, but the
                        // loop continues and still adds later known codes.
                        default:
                            Logger.Error("VCmdValue.InitializeOptions Unknown Value.");
                            this.IsValid = false;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the private copy constructor so the clone stays a VCmdValue.
        /// </summary>
        public override object Clone()
        {
            return new VCmdValue(this);
        }
    }
}
