/*
 * Reads one framed index entry. After the base constructor it reads a store-data-type byte, a
 * channel number, a report-type byte, five four-byte booleans, a count, a length-prefixed
 * 40-character name and then the four-byte TBcc.
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    ///  TImpExpDataIdx = record
    ///    BeginStream: TBeginStream;
    ///    ChType: Byte;
    ///    ChNo: Longint;
    ///    RType: Byte;
    ///    AType: array [0..4] of Boolean;
    ///    Count: Longint;
    ///    FName: string[40];
    ///    EndStream: TEndStream;
    ///  end;
    /// </summary>
    internal class TImpExpDataIdx : TDataBase
    {
        public const int Size = 79;

        public TImpExpDataIdx(EndianBinaryReader br)
            : base(br, 75)
        {
            ChType = (ReadWinConsts.TStoreDataType)br.ReadByte();//1
            ChNo = br.ReadInt32();//4
            RType = (ReadWinConsts.TReportType)br.ReadByte();// 1
            AType = new bool[5];//5*4
            for (int i = 0; i < AType.Length; i++)
            {
                AType[i] = Convert.ToBoolean(br.ReadInt32());
            }

            Count = br.ReadInt32();//4
            byte len = br.ReadByte();
            // A prefix above 40 makes Substring throw ArgumentOutOfRangeException.
            FName = new string(br.ReadChars(40)).Substring(0, len);

            TBcc = br.ReadUInt32();
        }

        public ReadWinConsts.TStoreDataType ChType { get; set; }

        public int ChNo { get; set; }

        public ReadWinConsts.TReportType RType { get; set; }

        public bool[] AType { get; set; }

        public int Count { get; set; }

        public string FName { get; set; }
    }
}
