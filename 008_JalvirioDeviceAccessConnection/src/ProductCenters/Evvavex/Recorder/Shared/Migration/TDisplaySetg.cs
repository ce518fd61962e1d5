/*
 * Reads a 231-byte display settings block in stream order: a time-base byte, six time-range bytes,
 * six start dates, six end dates, a 6 by 5 grid of four-byte booleans, then flags and a dummy int
 * (1+6+48+48+120+4+4 = 231).
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    internal class TDisplaySetg
    {
        public const int Size = 231;

        public TDisplaySetg(EndianBinaryReader br)
        {
            Tba = (ReadWinConsts.TTimeBaseAxis)br.ReadByte();
            TimeRange = new ReadWinConsts.TTimeRange[6];
            for (int i = 0; i < TimeRange.Length; i++)
            {
                TimeRange[i] = (ReadWinConsts.TTimeRange)br.ReadByte();
            }

            DFrom = new DateTime[6];
            for (int i = 0; i < DFrom.Length; i++)
            {
                DFrom[i] = System.DateTime.FromOADate(br.ReadDouble());
            }

            DTo = new DateTime[6];
            for (int i = 0; i < DTo.Length; i++)
            {
                DTo[i] = System.DateTime.FromOADate(br.ReadDouble());
            }

            //  DataType: array [TStoreDataType, TPType] of Boolean;
            DataType = new bool[6,5];
            // The grid is filled row by row with the second index varying fastest, so stream entry
            // k lands at [k / 5, k % 5]; for example, entry 7 goes to [1, 2], and the 30 entries
            // take 120 bytes.
            for (int i = 0; i <= DataType.GetUpperBound(0); i++)
            {
                for (int j = 0; j <= DataType.GetUpperBound(1); j++)
                {
                    DataType[i, j] = Convert.ToBoolean(br.ReadInt32());
                }
            }

            Flags = br.ReadUInt32();
            Dummy = br.ReadInt32();
        }

        public ReadWinConsts.TTimeBaseAxis Tba { get; set; }

        public ReadWinConsts.TTimeRange[] TimeRange { get; set; }

        public DateTime[] DFrom { get; set; }

        public DateTime[] DTo { get; set; }

        public bool[,] DataType { get; set; }

        public UInt32 Flags { get; set; }

        public int Dummy { get; set; }
    }
}
