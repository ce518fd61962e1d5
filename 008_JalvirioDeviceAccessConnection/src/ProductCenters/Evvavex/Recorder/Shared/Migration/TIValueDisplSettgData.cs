/*
 * Parses the display settings payload: a one-byte channel type cast to TIVDType, a 32-bit channel
 * number, then four TIValueDisplSettgRec records read back to back.
 */
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// Instantaneous value display.
    /// </summary>
    internal class TIValueDisplSettgData
    {
        public TIValueDisplSettgData(EndianBinaryReader br)
        {
            // The cast does no range check, so a byte with no matching TIVDType member is kept as
            // its raw number.
            ChType = (ReadWinConsts.TIVDType)br.ReadByte();
            Channel = br.ReadInt32();
            // The count of four is fixed, and each record reads its own bytes from the reader.
            IValues = new TIValueDisplSettgRec[4];
            for (int i = 0; i < IValues.Length; i++)
            {
                IValues[i] = new TIValueDisplSettgRec(br);
            }
        }

        public ReadWinConsts.TIVDType ChType { get; set; }

        public int Channel { get; set; }

        public TIValueDisplSettgRec[] IValues { get; set; }
    }
}
