using System;

namespace Jalvirio.DeviceAccess.Communication.CDI.Shared
{
    public sealed class CDIProtocolEncoder
    {
        private const UInt16 FFGENPOLY = 0x1021;
        private static UInt16[] crcTable;

        static CDIProtocolEncoder()
        {
            crcTable = new ushort[256];
            FillCrcTable();
        }

        public static byte[] GetNullParamBytes(byte deviceAddress)
        {
            Byte[] nullParamData = new Byte[13];

            nullParamData[0] = 0x02;// Header
            nullParamData[3] = 0x40;//Tid
            nullParamData[4] = 0x35;
            nullParamData[5] = 0x00;
            nullParamData[6] = 0x00;
            nullParamData[7] = 0x00;
            nullParamData[8] = 0x00;       //NO Base Name
            nullParamData[9] = 0x00;       //NO Suffix
            nullParamData[10] = 0x00;      //End Null Character

            nullParamData[1] = 0x07;               //Message Length = 7 bytes
            nullParamData[2] = (Byte)(deviceAddress << 3);

            Byte[] msg = new Byte[7];

            for (int i = 0; i < 7; i++)
            {
                msg[i] = nullParamData[i + 4];
            }

            UInt16 crc = CalculateCRC(msg, 7, deviceAddress, 0x40);
            //Add the CRC.
            nullParamData[11] = (Byte)((crc & 0xFF00) >> 8);
            nullParamData[12] = (Byte)(crc & 0xFF);

            return nullParamData;
        }

        /// <summary>
        /// Pre-calculate a single table entry for the CRC
        /// </summary>
        /// <param name="crc">current CRC value</param>
        /// <param name="databyte">byte to add</param>
        /// <param name="mask">xor mask</param>
        private static UInt16 GenCrcEntry(UInt16 crc, UInt16 databyte, UInt16 mask)
        {
            UInt16 i;

            databyte <<= 8;
            for (i = 0; i < 8; i++)
            {
                if (((crc ^ databyte) & 32768) == 32768)
                {
                    crc = (UInt16)((crc << 1) ^ mask);
                }
                else
                {
                    crc = (UInt16)(crc << 1);
                }

                databyte <<= 1;
            }

            return crc;
        }

        private static void FillCrcTable()
        {
            /* generate a table for updating the CRC */
            UInt16 i;
            UInt16 crc = 0;

            for (i = 0; i < 256; i++)
            {
                crcTable[i] = GenCrcEntry(crc, i, FFGENPOLY);
            }
        }

        private static UInt16 UpdateCrc(UInt16 crc, Byte databyte)
        {
            UInt16 tmp;

            /* Update the crc for one character in the buffer. */
            tmp = (UInt16)((crc >> 8) ^ databyte);
            return ((UInt16)((crc << 8) ^ crcTable[(int)(tmp)]));
        }

        private static UInt16 CalculateCRC(Byte[] pBuffer, UInt16 usSize, Byte deviceAddress, Byte btTID)
        {
            UInt16 i;
            UInt16 chkcrc;
            Byte val;
            UInt16 len;

            if (pBuffer == null)
            {
                return 0;
            }

            chkcrc = 0xFFFF;
            len = usSize;

            // Process low-order byte of the message length
            val = (Byte)(len & 0xFF);
            chkcrc = UpdateCrc(chkcrc, val);

            // Process high-order byte of the message length
            val = (Byte)((len & 0x700) >> 8);
            val += (Byte)(deviceAddress << 3);
            chkcrc = UpdateCrc(chkcrc, val);

            // Process the destination Transaction ID (TID)
            chkcrc = UpdateCrc(chkcrc, btTID);

            // Process the data bytes
            for (i = 0; i < usSize; i++)
            {
                chkcrc = UpdateCrc(chkcrc, pBuffer[i]);
            }

            return chkcrc;
        }
    }
}
