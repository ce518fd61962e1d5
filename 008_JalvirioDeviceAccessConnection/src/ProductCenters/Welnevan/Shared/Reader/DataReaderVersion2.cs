using System.Text;
using AutoRanging;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader
{
    /// <summary>
    /// Reads the data types of a Liquiline logbook file of version 2, whose unit and format ids follow the
    /// versions of the file's <see cref="UnitVersionHeader"/>.
    /// </summary>
    internal class DataReaderVersion2 : DataReaderVersion1
    {
        public DataReaderVersion2(ByteReader byteReader) : base(byteReader)
        {
        }

        public void ReadAndDiscardBytes(int count)
        {
            ByteReader.ReadBytes(count);
        }

        /// <summary>
        /// Reads a UTF-8 string with a length of two bytes.
        /// </summary>
        public string ReadUnicodeString2ByteSize()
        {
            return Encoding.UTF8.GetString(ByteReader.ReadBytes(ReadUInt16()));
        }

        public UnitId ReadUnitIdByVersion(UnitVersionHeader unitVersionHeader)
        {
            return ReadUnitId(unitVersionHeader.UnitIdVersion);
        }

        public FormatId ReadFormatIdByVersion(UnitVersionHeader unitVersionHeader)
        {
            return ReadFormatId();
        }
    }
}
