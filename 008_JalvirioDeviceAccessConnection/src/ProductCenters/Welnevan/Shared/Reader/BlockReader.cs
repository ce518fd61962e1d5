/*
 * Parses binary logbook data into block objects. Each public method reads one record type from a
 * DataReaderVersion1 or DataReaderVersion2 in a fixed field order and returns the filled block.
 * Object initializers run their assignments top to bottom, so the order of properties in each
 * initializer is the byte layout of the record, and moving one line shifts what every later field
 * receives. Version 1 readers resolve unit ids from a firmware version number, while version 2
 * readers resolve them through a UnitVersionHeader, which ReadUnitVersionHeader builds.
 * ReadDataSetVersionHeader builds the table that ReadDataSetVersionStructureForLogbookEntry
 * consults, and most readers that read unit ids finish by passing each standard and GUI unit pair
 * through VerifyUnitIds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader
{
    /// <summary>
    /// static class that reads bytes into a following data block samples. 
    /// </summary>
    internal static class BlockReader
    {
        //----------------------------------------------------------
        //-- Logbook entries
        //----------------------------------------------------------
        public static LogbookEntryHeader ReadDataSetVersionStructureForLogbookEntry(DataReaderVersion2 reader, DataSetVersionHeader possibleDataSets)
        {
            // Works out which data set structure the next logbook entry uses and how many bytes
            // belong to it. A table with a single structure needs no type byte on disk. Otherwise
            // an optional UInt16 length and then a type byte are read, in that order. The returned
            // header carries both the chosen structure and the size, and the reader is left just
            // past whatever this method consumed.
            var entryHeader = new LogbookEntryHeader();

            // Single-structure case: the type is implied, so no type byte is read. Example: a
            // table holding one structure of Size 24 returns Size 24 without touching the stream;
            // with Size 0 a UInt16 is read and used as the size instead.
            if (possibleDataSets.Count == 1)
            {
                var structure = possibleDataSets.FirstEntry;

                var size = structure.Size;
                if (size == 0)
                {
                    // size is not known
                    size = reader.ReadUInt16();
                }

                // Both fields are set before returning, so the header is complete on this early
                // path as well.
                entryHeader.DataSetVersionStructure = structure;
                entryHeader.Size = size;

                return entryHeader;
            }

            // Whether a length word comes before the type byte depends on the whole table, not on
            // the entry's own structure, because the type is only known after the length has been
            // read.
            bool allEntriesHaveFixedSize = possibleDataSets.AllEntriesHaveFixedSize;

            ushort dataSetSize = 0;
            if (!allEntriesHaveFixedSize)
            {
                // The size of this data set version.
                // Subtract the size of this data set struct, because the length defines the size of the following bytes
                dataSetSize = reader.ReadUInt16();
                // Example: a stored length of 13 becomes 12, the bytes left after the one-byte
                // type that is read next.
                dataSetSize = (ushort)(dataSetSize - 1);
            }

            // The type byte comes after the optional length, matching the on-disk order, and
            // GetDataSetType maps it to one of the table's structures.
            byte dataSetType = reader.ReadUInt8();

            DataSetVersionStructure dataSetVersion = possibleDataSets.GetDataSetType(dataSetType);

            // Three outcomes for the size. A structure with Size 0 keeps the length read above. A
            // fixed-size structure in an all-fixed table takes its own Size, since no length was
            // read. A fixed-size structure in a mixed table keeps the read length rather than its
            // Size. Example: a mixed table, a stored length of 13 and a structure of Size 20 give
            // 12.
            if (dataSetVersion.Size == 0)
            {
                // the data set size is variable, so use the read size
            }
            else if (allEntriesHaveFixedSize)
            {
                // the data set size is fixed, so use the overall size
                dataSetSize = dataSetVersion.Size;
            }

            // The size stored here is the adjusted value, with the type byte already taken off in
            // the variable-length case.
            entryHeader.DataSetVersionStructure = dataSetVersion;
            entryHeader.Size = dataSetSize;

            return entryHeader;
        }

        //----------------------------------------------------------
        //-- LogFileVersion
        //----------------------------------------------------------

        /// <summary>
        /// Safely reads the log file version from an instance of <see cref="DataReaderVersion1"/>.
        /// </summary>
        /// <param name="reader">
        /// A data reader version 1 with version info.
        /// </param>
        /// <returns>
        /// The log file version.
        /// </returns>
        public static ushort ReadLogFileVersionSafe(DataReaderVersion1 reader)
        {
            // Checks ContainsByteCount(2) before reading, so a stream with fewer than two bytes
            // left gives 0 and no read call is made. With two or more bytes left, the next UInt16
            // is consumed and returned. A caller cannot tell a stored version of 0 from a missing
            // one by the return value alone.
            ByteReader brv1 = reader.ByteReader;
            if (brv1.ContainsByteCount(2) == false)
            {
                return 0;
            }
            else
            {
                return reader.ReadUInt16();
            }
        }

        //----------------------------------------------------------
        //-- Logbook (readers handle non existing version headers)
        //----------------------------------------------------------

        /// <summary>
        /// Safely reads the logbook file version tag from a <see cref="DataReaderVersion2"/>
        /// without throwing exceptions if the version string is not defined.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns>
        /// Returns null if no version info string can be found.
        /// </returns>
        public static HeaderVersionStructure ReadHeaderVersionStructureSafe(DataReaderVersion2 reader)
        {
            // Layout: one main version byte, one count byte, then that many major version bytes.
            // Null is returned in three cases: fewer than two bytes remain, the count is 255, or
            // fewer bytes than the count remain after it. In the last two cases the two leading
            // bytes have already been read through the reader, so the position has moved on.
            ByteReader brv1 = reader.ByteReader;
            if (brv1.ContainsByteCount(2) == false)
            {
                return null;
            }

            byte mainVersion = reader.ReadUInt8();
            byte nrMajorVersions = reader.ReadUInt8();
            // A count of 255 ends parsing with null; no major version bytes are read for it.
            if (nrMajorVersions == 255)
            {
                return null;
            }
            // The remaining-bytes check is skipped for a count of 0, which yields a structure with
            // an empty major version list. Example: bytes 3, 2, 7, 9 give MainVersion 3 and major
            // versions 7 and 9.
            if (nrMajorVersions != 0 && brv1.ContainsByteCount(nrMajorVersions) == false)
            {
                return null;
            }

            var majorVersions = new List<byte>(nrMajorVersions);
            for (int i = 0; i < nrMajorVersions; i++)
            {
                majorVersions.Add(reader.ReadUInt8());
            }

            // The major versions are collected first and handed over in one AddRange call, so the
            // structure is only built once every byte it needs has been read.
            var vi = new HeaderVersionStructure()
            {
                MainVersion = mainVersion
            };
            vi.AddRangeMajorVersions(majorVersions);
            return vi;
        }

        /// <summary>
        /// Creates an instance of <see cref="DataSetVersionHeader"/> from the specified data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static DataSetVersionHeader ReadDataSetVersionHeader(DataReaderVersion2 reader)
        {
            // Reads the data set version table: a count byte, then for each structure its type,
            // main version, UInt16 size and a counted list of major versions, each a version byte
            // plus a UInt16 size. Each structure takes 5 bytes plus 3 per major version. Example:
            // two structures, the first with one major version and the second with none, take 1 +
            // 8 + 5 = 14 bytes. Unlike ReadHeaderVersionStructureSafe, no remaining-byte checks
            // are made here.
            var nrStructuresInTable = reader.ReadUInt8();
            var tempList = new List<DataSetVersionStructure>(nrStructuresInTable);

            for (int i = 0; i < nrStructuresInTable; i++)
            {
                // Initializer order is the byte order: type, main version, then the two-byte size.
                var struc = new DataSetVersionStructure()
                {
                    DataSetType = reader.ReadUInt8(),
                    MainVersion = reader.ReadUInt8(),
                    Size = reader.ReadUInt16()
                };

                // A structure's major version count is read after its size and allows up to 255
                // entries; a count of 0 adds an empty list.
                var nrMajorVersions = reader.ReadUInt8();
                var tempList2 = new List<DataSetMajorVersionStructure>(nrMajorVersions);

                for (int j = 0; j < nrMajorVersions; j++)
                {
                    var major = new DataSetMajorVersionStructure()
                    {
                        MajorVersion = reader.ReadUInt8(),
                        Size = reader.ReadUInt16()
                    };
                    tempList2.Add(major);
                }

                // Each structure's major versions are attached before the structure joins the
                // outer list.
                struc.AddRange(tempList2);
                tempList.Add(struc);
            }

            // The header object is created only after the whole table has been read, so if a read
            // throws part way through, no header is returned at all.
            var dataSetVInfo = new DataSetVersionHeader();
            dataSetVInfo.AddRange(tempList);
            return dataSetVInfo;
        }

        /// <summary>
        /// Reads the stop block from a <see cref="DataReaderVersion1"/>.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static IStopBlock ReadStopBlock(DataReaderVersion1 reader)
        {
            // The version 1 stop block is just a four-byte CRC; DataSetId is not assigned.
            var tempres = new StopBlock()
            {
                Crc32CheckSum = reader.ReadUInt32()
            };
            return tempres;
        }

        /// <summary>
        /// Reads the stop block from a <see cref="DataReaderVersion2"/>.
        /// Used for logbook file version 2.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static IStopBlock ReadStopBlockVersion2(DataReaderVersion2 reader)
        {
            // The data set id is read before the checksum flag changes, so its bytes count toward
            // the running checksum whenever calculation is enabled. The stored CRC must stay out
            // of that calculation, which is why the flag is switched off between the two reads.
            // Swapping the order would fold the stored CRC bytes into the checksum being
            // calculated.
            var dataSetId = reader.ReadUInt32();

            // Disables the CRC calculation, because the crc checksum is not included in the crc checksum calculation
            reader.ByteReader.EnableChecksumCalculation = false;
            // The flag is not switched back on in this method, so any later reads through this
            // ByteReader also skip the checksum until something else enables it.
            var crc32Checksum = reader.ReadUInt32();

            var tempres = new StopBlock()
            {
                DataSetId = dataSetId,
                Crc32CheckSum = crc32Checksum
            };
            return tempres;
        }

        //----------------------------------------------------------
        //-- Unit version header stuff
        //----------------------------------------------------------
        public static UnitVersionHeader ReadUnitVersionHeader(DataReaderVersion2 reader, bool discardBytes)
        {
            // Layout: a UInt16 length, then FormatIdVersion and UnitIdVersion as two UInt16
            // values. The length is compared with the 4 bytes of those two fields, so it covers
            // what follows the length word. With discardBytes set and a length above 4, the
            // surplus is skipped; example: a length of 10 discards 6 bytes. With discardBytes
            // clear, or a length of 4 or less, nothing is skipped and the reader stays right after
            // UnitIdVersion.
            ushort thisHeaderLength = reader.ReadUInt16();

            var h = new UnitVersionHeader()
                {
                    FormatIdVersion = reader.ReadUInt16(),
                    UnitIdVersion = reader.ReadUInt16()
                };

            if (discardBytes)
            {
                // skip if additional headers are available that we don't known
                if (thisHeaderLength > 4)
                {
                    // The subtraction fits in a ushort because this branch only runs for lengths
                    // above 4.
                    reader.ReadAndDiscardBytes((ushort)(thisHeaderLength - 4));
                }
            }

            return h;
        }

        //----------------------------------------------------------
        //-- Analyzer calibration log blocks
        //----------------------------------------------------------
        public static IAnalyzerCalBaseBlock ReadAnalyzerCalBaseBlock(DataReaderVersion2 reader)
        {
            // Analyzer calibration base block: timestamp and DST flag, user id and ASCII user
            // name, a mode byte, then four Unicode strings for parameter, main value, method and
            // operation. Unlike ReadCalBaseBlock there is no calibration date, sensor serial
            // number or measured channel, and no unit ids occur, so no unit check follows.
            var calBaseBlock = new AnalyzerCalBaseBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                UserId = reader.ReadUInt16(),
                UserName = reader.ReadAsciiString(),
                CalibrationMode = reader.ReadUInt8(),
                MeasuredParameter = reader.ReadUnicodeString(),
                MainValue = reader.ReadUnicodeString(),
                CalibrationMethod = reader.ReadUnicodeString(),
                CalibrationOperation = reader.ReadUnicodeString()
            };
            return calBaseBlock;
        }

        //----------------------------------------------------------
        //-- Calibration log blocks
        //----------------------------------------------------------

        /// <summary>
        /// Creates an instance of <see cref="ICalBaseBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static ICalBaseBlock ReadCalBaseBlock(DataReaderVersion1 reader)
        {
            // The fuller of the two CalBaseBlock layouts: compared with ReadSamplerCalBaseBlock it
            // adds CalibrationDate after the DST flag, SensorSerialNumber before the user fields,
            // and MeasuredChannel between parameter and method. Strings switch between ASCII and
            // Unicode readers field by field, so each field must keep its own reader call.
            var calBaseBlock = new CalBaseBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                CalibrationDate = reader.ReadTimeStamp(),
                SensorSerialNumber = reader.ReadAsciiString(),
                UserId = reader.ReadUInt16(),
                UserName = reader.ReadAsciiString(),
                CalibrationMode = reader.ReadUInt8(),
                MeasuredParameter = reader.ReadUnicodeString(),
                MeasuredChannel = reader.ReadAsciiString(),
                CalibrationMethod = reader.ReadUnicodeString(),
                CalibrationType = reader.ReadUnicodeString()
            };
            return calBaseBlock;
        }

        //----------------------------------------------------------
        //-- Calibration result block
        //----------------------------------------------------------

        /// <summary>
        /// Creates an instance of <see cref="IAnalyzerCalResultBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="unitVersionHeader"></param>
        /// <returns></returns>
        public static IAnalyzerCalResultBlock ReadAnalyzerCalResultBlock(DataReaderVersion2 reader, UnitVersionHeader unitVersionHeader)
        {
            // Reads description, result value, the result and GUI unit ids through the unit
            // version header, and the GUI precision byte.
            var calResultBlock = new AnalyzerCalResultBlock()
            {
                Description = reader.ReadUnicodeString(),
                Result = reader.ReadFloat32(),
                ResultUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                GuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                GuiPrecision = reader.ReadUInt8()
            };

            // The GUI unit falls back to ResultUnit when Undefined; an Undefined ResultUnit throws
            // IOException, after all fields of the block have been consumed.
            calResultBlock.GuiUnit = VerifyUnitIds(calResultBlock.GuiUnit, calResultBlock.ResultUnit);
            return calResultBlock;
        }

        //----------------------------------------------------------
        //-- CalibrationLogBook Version 8 (for analyzers)
        //----------------------------------------------------------
        /// <summary>
        /// Creates an instance of <see cref="IAnalyzerCalAdditionalInfoBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="unitVersionHeader"></param>
        /// <returns></returns>
        public static IAnalyzerCalAdditionalInfoBlock ReadAnalyzerCalAdditionalInfoBlock(DataReaderVersion2 reader, UnitVersionHeader unitVersionHeader)
        {
            // The IsTextInfo flag selects one of two tails: a Unicode text, or a counter value
            // with its unit, GUI unit and precision. Fields of the branch not taken are not
            // assigned, so IsTextInfo tells which set was filled.
            var block = new AnalyzerCalAdditionalInfoBlock()
            {
                Description = reader.ReadUnicodeString(),
                IsTextInfo = reader.ReadBool()
            };

            // The flag is read before branching, so the bytes that follow it are interpreted
            // according to its value.
            if (block.IsTextInfo)
            {
                block.TextualInformation = reader.ReadUnicodeString();
            }
            else
            {
                block.CounterValue = reader.ReadFloat32();
                block.CounterValueUnit = reader.ReadUnitIdByVersion(unitVersionHeader);
                block.CounterValueGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader);
                block.CounterValueGuiPrecision = reader.ReadUInt8();
            }
            return block;
        }

        /// <summary>
        /// Creates an instance of <see cref="IAnalyzerCalPointBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="unitVersionHeader"></param>
        /// <returns></returns>
        public static IAnalyzerCalPointBlock ReadAnalyzerCalPointBlock(DataReaderVersion2 reader, UnitVersionHeader unitVersionHeader)
        {
            // Two value groups of the same shape, measured then nominal, each a float, its unit
            // id, its GUI unit id and a precision byte, with all unit ids resolved through the
            // same unit version header.
            var block = new AnalyzerCalPointBlock()
            {
                MeasurementValue = reader.ReadFloat32(),
                MeasurementValueUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                MeasurementValueGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                MeasurementValuePrecision = reader.ReadUInt8(),
                NominalValue = reader.ReadFloat32(),
                NominialValueUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                NominalValueGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                NominalValuePrecision = reader.ReadUInt8()
            };


            return block;
        }

        //----------------------------------------------------------
        //-- CalibrationLogBook Version 4 (for samplers)
        //----------------------------------------------------------

        /// <summary>
        /// Creates an instance of <see cref="ICalBaseBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static ICalBaseBlock ReadSamplerCalBaseBlock(DataReaderVersion1 reader)
        {
            // Sampler variant filling the same CalBaseBlock type: CalibrationDate,
            // SensorSerialNumber and MeasuredChannel are not on disk in this layout and are not
            // assigned.
            var calBaseBlock = new CalBaseBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                UserId = reader.ReadUInt16(),
                UserName = reader.ReadAsciiString(),
                CalibrationMode = reader.ReadUInt8(),
                MeasuredParameter = reader.ReadUnicodeString(),
                CalibrationMethod = reader.ReadUnicodeString(),
                CalibrationType = reader.ReadUnicodeString()
            };
            return calBaseBlock;
        }

        /// <summary>
        /// Creates an instance of <see cref="ICalResultBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="firmwareVersion"></param>
        /// <returns></returns>
        public static ICalResultBlock ReadCalResultBlock(DataReaderVersion1 reader, uint firmwareVersion)
        {
            // Version 1 result block: same field order as the version 2 overload below, except
            // that unit ids come from ReadUnitId with the firmware version instead of a unit
            // version header.
            var calResultBlock = new CalResultBlock()
            {
                Description = reader.ReadUnicodeString(),
                Result = reader.ReadFloat32(),
                ResultUnit = reader.ReadUnitId(firmwareVersion),
                GuiUnit = reader.ReadUnitId(firmwareVersion),
                GuiPrecision = reader.ReadUInt8()
            };

            // The GUI unit is replaced by ResultUnit when Undefined; an Undefined ResultUnit
            // throws IOException.
            calResultBlock.GuiUnit = VerifyUnitIds(calResultBlock.GuiUnit, calResultBlock.ResultUnit);
            return calResultBlock;
        }

        /// <summary>
        /// Creates an instance of <see cref="ICalResultBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="unitVersionHeader"></param>
        /// <returns></returns>
        public static ICalResultBlock ReadCalResultBlock(DataReaderVersion2 reader, UnitVersionHeader unitVersionHeader)
        {
            // Same layout as the version 1 overload; which overload runs is decided by the reader
            // type and the second argument the caller passes.
            var calResultBlock = new CalResultBlock()
            {
                Description = reader.ReadUnicodeString(),
                Result = reader.ReadFloat32(),
                ResultUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                GuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                GuiPrecision = reader.ReadUInt8()
            };

            calResultBlock.GuiUnit = VerifyUnitIds(calResultBlock.GuiUnit, calResultBlock.ResultUnit);
            return calResultBlock;
        }


        /// <summary>
        /// Creates an instance of <see cref="ICalReferenceBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="firmwareVersion"></param>
        /// <returns></returns>
        public static ICalReferenceBlock ReadCalReferenceBlock(DataReaderVersion1 reader, uint firmwareVersion)
        {
            // A validity byte cast to Validities, then four value groups, nominal, raw,
            // instantaneous and temperature, each a float, a unit id, a GUI unit id and a
            // precision byte, followed by a UInt16 setting time. The enum cast does not check that
            // the byte matches a declared Validities member.
            var referenceBlock = new CalReferenceBlock()
            {
                Validity = (Validities)reader.ReadUInt8(),

                NominalValue = reader.ReadFloat32(),
                NominalUnit = reader.ReadUnitId(firmwareVersion),
                NominalGuiUnit = reader.ReadUnitId(firmwareVersion),
                NominalGuiPrecision = reader.ReadUInt8(),

                RawValue = reader.ReadFloat32(),
                RawUnit = reader.ReadUnitId(firmwareVersion),
                RawGuiUnit = reader.ReadUnitId(firmwareVersion),
                RawGuiPrecision = reader.ReadUInt8(),

                InstantaneousValue = reader.ReadFloat32(),
                InstantaneousUnit = reader.ReadUnitId(firmwareVersion),
                InstantaneousGuiUnit = reader.ReadUnitId(firmwareVersion),
                InstantaneousGuiPrecision = reader.ReadUInt8(),

                Temperature = reader.ReadFloat32(),
                TemperatureUnit = reader.ReadUnitId(firmwareVersion),
                TemperatureGuiUnit = reader.ReadUnitId(firmwareVersion),
                TemperatureGuiPrecision = reader.ReadUInt8(),

                SettingTime = reader.ReadUInt16()
            };

            // Each GUI unit is checked against its own standard unit in group order; the first
            // group with an Undefined standard unit throws, and by then every byte of the block,
            // setting time included, has been read.
            referenceBlock.NominalGuiUnit = VerifyUnitIds(referenceBlock.NominalGuiUnit, referenceBlock.NominalUnit);
            referenceBlock.RawGuiUnit = VerifyUnitIds(referenceBlock.RawGuiUnit, referenceBlock.RawUnit);
            referenceBlock.InstantaneousGuiUnit = VerifyUnitIds(referenceBlock.InstantaneousGuiUnit, referenceBlock.InstantaneousUnit);
            referenceBlock.TemperatureGuiUnit = VerifyUnitIds(referenceBlock.TemperatureGuiUnit, referenceBlock.TemperatureUnit);

            return referenceBlock;
        }

        /// <summary>
        /// Creates an instance of <see cref="ICalReferenceBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="unitVersionHeader"></param>
        /// <returns></returns>
        public static ICalReferenceBlock ReadCalReferenceBlock(DataReaderVersion2 reader, UnitVersionHeader unitVersionHeader)
        {
            // Same layout as the version 1 overload above, with every unit id read through the
            // unit version header.
            var referenceBlock = new CalReferenceBlock()
            {
                Validity = (Validities)reader.ReadUInt8(),

                NominalValue = reader.ReadFloat32(),
                NominalUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                NominalGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                NominalGuiPrecision = reader.ReadUInt8(),

                RawValue = reader.ReadFloat32(),
                RawUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                RawGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                RawGuiPrecision = reader.ReadUInt8(),

                InstantaneousValue = reader.ReadFloat32(),
                InstantaneousUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                InstantaneousGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                InstantaneousGuiPrecision = reader.ReadUInt8(),

                Temperature = reader.ReadFloat32(),
                TemperatureUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                TemperatureGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                TemperatureGuiPrecision = reader.ReadUInt8(),

                SettingTime = reader.ReadUInt16()
            };

            // The same per-group checks and fallbacks as in the version 1 overload, in the same
            // order.
            referenceBlock.NominalGuiUnit = VerifyUnitIds(referenceBlock.NominalGuiUnit, referenceBlock.NominalUnit);
            referenceBlock.RawGuiUnit = VerifyUnitIds(referenceBlock.RawGuiUnit, referenceBlock.RawUnit);
            referenceBlock.InstantaneousGuiUnit = VerifyUnitIds(referenceBlock.InstantaneousGuiUnit, referenceBlock.InstantaneousUnit);
            referenceBlock.TemperatureGuiUnit = VerifyUnitIds(referenceBlock.TemperatureGuiUnit, referenceBlock.TemperatureUnit);

            return referenceBlock;
        }

        /// <summary>
        /// Creates an instance of <see cref="ICalDataSetBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="unitVersionHeader"></param>
        /// <returns></returns>
        public static ICalDataSetBlock ReadCalDataSetBlock(DataReaderVersion2 reader, UnitVersionHeader unitVersionHeader)
        {
            // Header fields first: sample name, data set unit, GUI unit and precision. Then a
            // count byte, so at most 255 value pairs, each a measured float followed by a nominal
            // float, 8 bytes per pair. Example: a count of 3 reads 24 more bytes. A count of 0
            // leaves the block with no values.
            var block = new CalDataSetBlock()
            {
                SampleName = reader.ReadAsciiString(),
                DataSetUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                DataSetGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                DataSetPrecision = reader.ReadUInt8()
            };

            // The count sits after the precision byte, so the header fields must be read first for
            // this byte to land correctly.
            int nrValues = (int)reader.ReadUInt8();
            var values = new List<ICalDataSetBlockValue>(nrValues);
            for (int i = 0; i < nrValues; i++)
            {
                var v = new CalDataSetBlockValue()
                {
                    Value = reader.ReadFloat32(),
                    NominalValue = reader.ReadFloat32()
                };
                values.Add(v);
            }
            block.AddRange(values);
            // The unit check runs only after all values are read, so an Undefined DataSetUnit
            // throws only once the whole block has been consumed.
            block.DataSetGuiUnit = VerifyUnitIds(block.DataSetGuiUnit, block.DataSetUnit);
            return block;
        }

        /// <summary>
        /// Creates an instance of <see cref="ICalStandardAdditionBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="unitVersionHeader"></param>
        /// <returns></returns>
        public static ICalStandardAdditionBlock ReadCalStandardAdditionBlock(DataReaderVersion2 reader, UnitVersionHeader unitVersionHeader)
        {
            // Volume and standard concentration groups come first, each a float, unit, GUI unit
            // and precision byte. A count byte and up to 255 values follow, each holding raw
            // value, concentration and temperature groups of the same four-field shape.
            var block = new CalStandardAdditionBlock()
            {
                Volume = reader.ReadFloat32(),
                VolumeUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                VolumeGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                VolumePrecision = reader.ReadUInt8(),

                StandardConcentration = reader.ReadFloat32(),
                StandardConcentrationUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                StandardConcentrationGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                StandardConcentrationPrecision = reader.ReadUInt8()
            };


            // The count is a single byte, so the loop runs between 0 and 255 times.
            int nrValues = (int)reader.ReadUInt8();
            var values = new List<ICalStandardAdditionBlockValue>(nrValues);
            for (int i = 0; i < nrValues; i++)
            {
                var value = new CalStandardAdditionBlockValue()
                {
                    RawValue = reader.ReadFloat32(),
                    RawValueUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                    RawValueGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                    RawValuePrecision = reader.ReadUInt8(),

                    Concentration = reader.ReadFloat32(),
                    ConcentrationUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                    ConcentrationGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                    ConcentrationPrecision = reader.ReadUInt8(),

                    Temperature = reader.ReadFloat32(),
                    TemperatureUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                    TemperatureGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                    TemperaturePrecision = reader.ReadUInt8()
                };

                // Each value's three unit pairs are checked as soon as that value is read and
                // before it joins the list, so an Undefined unit in the second value throws before
                // the third is read.
                value.RawValueGuiUnit = VerifyUnitIds(value.RawValueGuiUnit, value.RawValueUnit);
                value.ConcentrationGuiUnit = VerifyUnitIds(value.ConcentrationGuiUnit, value.ConcentrationUnit);
                value.TemperatureGuiUnit = VerifyUnitIds(value.TemperatureGuiUnit, value.TemperatureUnit);

                values.Add(value);
            }
            block.AddRange(values);
            // The block-level volume and concentration units are checked only after the whole
            // value list, even though they were read first; an Undefined volume unit therefore
            // throws after every value has been consumed.
            block.VolumeGuiUnit = VerifyUnitIds(block.VolumeGuiUnit, block.VolumeUnit);
            block.StandardConcentrationGuiUnit = VerifyUnitIds(block.StandardConcentrationGuiUnit, block.StandardConcentrationUnit);
            return block;
        }

        /// <summary>
        /// Creates an instance of <see cref="ICalSampleBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="unitVersionHeader"></param>
        /// <returns></returns>
        public static ICalSampleBlock ReadCalSampleBlock(DataReaderVersion2 reader, UnitVersionHeader unitVersionHeader)
        {
            // Nominal and instantaneous groups, each a float, unit, GUI unit and precision byte;
            // both GUI units then fall back to their standard unit when Undefined.
            var block = new CalSampleBlock()
            {
                NominalValue = reader.ReadFloat32(),
                NominalValueUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                NominalValueGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                NominalValuePrecision = reader.ReadUInt8(),

                InstantaneousValue = reader.ReadFloat32(),
                InstantaneousValueUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                InstantaneousValueGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                InstantaneousValuePrecision = reader.ReadUInt8()
            };
            block.NominalValueGuiUnit = VerifyUnitIds(block.NominalValueGuiUnit, block.NominalValueUnit);
            block.InstantaneousValueGuiUnit = VerifyUnitIds(block.InstantaneousValueGuiUnit, block.InstantaneousValueUnit);
            return block;
        }

        //----------------------------------------------------------
        //-- Data channel configuration lob block
        //----------------------------------------------------------

        /// <summary>
        /// Creates an instance of <see cref="IDataChannelConfigurationBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="firmwareVersion"></param>
        /// <returns></returns>
        public static IDataChannelConfigurationBlock ReadDataChannelConfigurationBlock(DataReaderVersion1 reader, uint firmwareVersion)
        {
            // Version 1 channel configuration: parameter, channel, process value, a float
            // precision, standard and GUI unit ids resolved with the firmware version, value and
            // GUI format ids from ReadFormatId, and a user-defined unit string. Precision is read
            // as a float here, unlike the one-byte precision fields of the calibration blocks.
            var channelBlock = new DataChannelConfigurationBlock()
            {
                Parameter = reader.ReadUnicodeString(),
                Channel = reader.ReadAsciiString(),
                ProcessValue = reader.ReadUnicodeString(),
                Precision = reader.ReadFloat32(),
                StandardUnit = reader.ReadUnitId(firmwareVersion),
                GuiUnit = reader.ReadUnitId(firmwareVersion),
                ValueFormat = reader.ReadFormatId(),
                GuiFormat = reader.ReadFormatId(),
                UserDefinedUnit = reader.ReadUnicodeString()
            };

            channelBlock.GuiUnit = VerifyUnitIds(channelBlock.GuiUnit, channelBlock.StandardUnit);
            return channelBlock;
        }

        // Version 2
        /// <summary>
        /// Creates an instance of <see cref="IDataChannelConfigurationBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        public static IDataChannelConfigurationBlock ReadDataChannelConfigurationBlockVersion2(DataReaderVersion2 reader)
        {
            // The unit version header is part of this block and is read with discardBytes false,
            // so the channel fields are read straight after UnitIdVersion whatever header length
            // was stored. The same header drives both unit and format id reads.
            var unitVersionHeader = ReadUnitVersionHeader(reader, false);

            var channelBlock = new DataChannelConfigurationBlock()
            {
                Parameter = reader.ReadUnicodeString(),
                Channel = reader.ReadAsciiString(),
                ProcessValue = reader.ReadUnicodeString(),
                Precision = reader.ReadFloat32(),
                StandardUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                GuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                ValueFormat = reader.ReadFormatIdByVersion(unitVersionHeader),
                GuiFormat = reader.ReadFormatIdByVersion(unitVersionHeader),
                UserDefinedUnit = reader.ReadUnicodeString()
            };

            channelBlock.GuiUnit = VerifyUnitIds(channelBlock.GuiUnit, channelBlock.StandardUnit);
            return channelBlock;
        }

        /// <summary>
        /// Creates an instance of <see cref="IAnalysatorDataChannelConfigurationBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        public static IAnalysatorDataChannelConfigurationBlock ReadDataChannelConfigurationBlockVersion3(DataReaderVersion2 reader)
        {
            var unitVersionHeader = ReadUnitVersionHeader(reader, false);

            // Version 3 repeats the version 2 layout, including its own unit version header, but
            // stops after GuiFormat: there is no UserDefinedUnit, and the result is an
            // AnalysatorDataChannelConfigurationBlock.
            var channelBlock = new AnalysatorDataChannelConfigurationBlock()
            {
                Parameter = reader.ReadUnicodeString(),
                Channel = reader.ReadAsciiString(),
                ProcessValue = reader.ReadUnicodeString(),
                Precision = reader.ReadFloat32(),
                StandardUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                GuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                ValueFormat = reader.ReadFormatIdByVersion(unitVersionHeader),
                GuiFormat = reader.ReadFormatIdByVersion(unitVersionHeader)
            };

            channelBlock.GuiUnit = VerifyUnitIds(channelBlock.GuiUnit, channelBlock.StandardUnit);
            return channelBlock;
        }

        /// <summary>
        /// Creates an instance of <see cref="IDataMeasurementBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static IDataMeasurementBlock ReadDataMeasurementBlock(DataReaderVersion1 reader)
        {
            // Measurement sample: timestamp, DST flag, float value and a status byte cast to
            // ValueStates, a cast that does not check the byte against the declared members.
            var tempResult = new DataMeasurementBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                Value = reader.ReadFloat32(),
                Status = (ValueStates)reader.ReadUInt8()
            };
            return tempResult;
        }

        //----------------------------------------------------------
        //-- Diagnostic
        //----------------------------------------------------------
        /// <summary>
        /// Creates an instance of <see cref="IDiagBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static IDiagBlock ReadDiagBlock(DataReaderVersion1 reader)
        {
            // Diagnostic entry: timestamp, DST flag, a one-byte category via ReadChar8, a UInt16
            // number, three Unicode descriptions, an ASCII additional-information string and a
            // Unicode event state.
            var tempresult = new DiagBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                DiagnosisCategory = reader.ReadChar8(),
                DiagnosisNumber = reader.ReadUInt16(),
                ShortDescription = reader.ReadUnicodeString(),
                LongDescription = reader.ReadUnicodeString(),
                DetailDescription = reader.ReadUnicodeString(),
                AdditionalInformation = reader.ReadAsciiString(),
                EventState = reader.ReadUnicodeString()
            };
            return tempresult;
        }

        /// <summary>
        /// Creates an instance of <see cref="IDiagBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static IDiagBlock ReadDiagBlockVersion2(DataReaderVersion2 reader)
        {
            // Differs from ReadDiagBlock only in LongDescription, read with
            // ReadUnicodeString2ByteSize; every other field uses the same reader call in the same
            // order, so picking the wrong variant would misread every field after the short
            // description.
            var tempresult = new DiagBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                DiagnosisCategory = reader.ReadChar8(),
                DiagnosisNumber = reader.ReadUInt16(),
                ShortDescription = reader.ReadUnicodeString(),
                LongDescription = reader.ReadUnicodeString2ByteSize(),
                DetailDescription = reader.ReadUnicodeString(),
                AdditionalInformation = reader.ReadAsciiString(),
                EventState = reader.ReadUnicodeString()
            };
            return tempresult;
        }


        /// <summary>
        /// Creates an instance of <see cref="IAnalysatorEventBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static IAnalysatorEventBlock ReadAnalysatorEventBlock(DataReaderVersion2 reader)
        {
            // Analyzer event entry: timestamp and DST flag, three Unicode strings for activity,
            // status and mode, then ChannelInfo via ReadAsciiStringSafe and OptionalInfo via
            // ReadUnicodeString2ByteSize.
            var tempresult = new AnalysatorEventBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                Activity = reader.ReadUnicodeString(),
                Status = reader.ReadUnicodeString(),
                Mode = reader.ReadUnicodeString(),
                ChannelInfo = reader.ReadAsciiStringSafe(),
                OptionalInfo = reader.ReadUnicodeString2ByteSize()
            };
            return tempresult;
        }

        //----------------------------------------------------------
        //-- Hardware
        //----------------------------------------------------------

        /// <summary>
        /// Creates an instance of <see cref="IHwBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static IHwBlock ReadHwBlock(DataReaderVersion1 reader)
        {
            // Version 1 hardware entry stores a numeric UInt16 DeviceClass, so
            // IsDeviceClassDisplayNameAvailable is set false and DeviceClassDisplayName is not
            // assigned.
            var tempresult = new HwBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                DeviceClass = reader.ReadUInt16(),
                IsDeviceClassDisplayNameAvailable = false,
                HardwareId = reader.ReadAsciiString(),
                HardwareVersion = reader.ReadUInt32(),
                FirmwareVersion = reader.ReadUInt32(),
                SerialNumber = reader.ReadAsciiString(),
                Slot = reader.ReadUInt8(),
                Port = reader.ReadUInt8(),
                Event = reader.ReadUnicodeString()
            };
            return tempresult;
        }

        /// <summary>
        /// Creates an instance of <see cref="IHwBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static IHwBlock ReadHwBlockVersion2(DataReaderVersion2 reader)
        {

            // Version 2 puts a Unicode display name where version 1 has the UInt16 device class
            // and sets the availability flag true; DeviceClass is not assigned. Every later field
            // matches version 1 in type and order.
            var tempresult = new HwBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                DeviceClassDisplayName = reader.ReadUnicodeString(),
                IsDeviceClassDisplayNameAvailable = true,
                HardwareId = reader.ReadAsciiString(),
                HardwareVersion = reader.ReadUInt32(),
                FirmwareVersion = reader.ReadUInt32(),
                SerialNumber = reader.ReadAsciiString(),
                Slot = reader.ReadUInt8(),
                Port = reader.ReadUInt8(),
                Event = reader.ReadUnicodeString()
            };
            return tempresult;
        }

        //----------------------------------------------------------
        //-- Parameter
        //----------------------------------------------------------

        /// <summary>
        /// Creates an instance of <see cref="IParamBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static IParamBlock ReadParamBlock(DataReaderVersion1 reader)
        {
            // Parameter change entry: timestamp, DST flag, user id and ASCII user name, a Unicode
            // project type, an ASCII measured channel and a Unicode parameter name.
            var tempresult = new ParamBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                UserId = reader.ReadUInt16(),
                UserName = reader.ReadAsciiString(),
                ProjectType = reader.ReadUnicodeString(),
                MeasuredChannel = reader.ReadAsciiString(),
                ParameterName = reader.ReadUnicodeString()
            };
            return tempresult;
        }

        //----------------------------------------------------------
        //-- Firmware Info
        //----------------------------------------------------------


        /// <summary>
        /// Creates an instance of <see cref="IVerBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static IVerBlock ReadVerBlock(DataReaderVersion1 reader)
        {
            // Firmware version entry: timestamp, DST flag, UInt32 firmware version, UInt16 build
            // number, then software class, modification type and device revision as ASCII, Unicode
            // and ASCII strings.
            var tempresult = new VerBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                FirmwareVersion = reader.ReadUInt32(),
                FirmwareBuildNumber = reader.ReadUInt16(),
                SoftwareClass = reader.ReadAsciiString(),
                ModificationType = reader.ReadUnicodeString(),
                DeviceRevision = reader.ReadAsciiString()
            };
            return tempresult;
        }

        //----------------------------------------------------------
        //-- Sampler Program Log Entries
        //----------------------------------------------------------

        /// <summary>
        /// Creates an instance of <see cref="IProgramBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="firmwareVersion"></param>
        /// <returns></returns>
        public static IProgramBlock ReadProgramBlock(DataReaderVersion1 reader, uint firmwareVersion)
        {
            // In version 1 the block type is the first byte of the record itself, numbered 1 to 8.
            // Example: a leading byte 5 dispatches to the standard sample event reader, which
            // continues from the byte after it.
            IProgramBlock block;
            byte blockId = reader.ReadUInt8();
            switch (blockId)
            {
                case 1:
                    block = ReadProgBasicConfigurationBlock(reader, firmwareVersion);
                    break;
                case 2:
                    block = ReadProgStandardConfigurationBlock(reader, firmwareVersion);
                    break;
                case 3:
                    block = ReadProgSubProgramConfigurationBlock(reader, firmwareVersion);
                    break;
                case 4:
                    block = ReadProgBasicSampleEventBlock(reader, firmwareVersion);
                    break;
                case 5:
                    block = ReadProgStandardSampleEventBlock(reader, firmwareVersion);
                    break;
                case 6:
                    block = ReadProgStopBlock(reader);
                    break;
                case 7:
                    block = ReadProgSubProgramStopBlock(reader);
                    break;
                case 8:
                    block = ReadGenericEventBlock(reader);
                    break;
                // Any other id throws ArgumentException naming the reader parameter; the id byte
                // has already been consumed at that point.
                default:
                    throw new ArgumentException("Unknown program block type", "reader");
            }
            return block;
        }

        /// <summary>
        /// Creates an instance of <see cref="IProgramBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="dataSetType"></param>
        /// <param name="unitVersionHeader"></param>
        /// <returns></returns>
        public static IProgramBlock ReadProgramBlockVersion2(DataReaderVersion2 reader, ushort dataSetType, UnitVersionHeader unitVersionHeader)
        {
            // In version 2 the type comes in from the caller, so no id byte is read here. The
            // numbering starts at 0, one below version 1: type 4 is the standard sample event,
            // which is id 5 in version 1.
            IProgramBlock block;
            switch (dataSetType)
            {
                case 0:
                    // Overload resolution on the DataReaderVersion2 and UnitVersionHeader
                    // arguments picks the version 2 readers for cases 0 to 4.
                    block = ReadProgBasicConfigurationBlock(reader, unitVersionHeader);
                    break;
                case 1:
                    block = ReadProgStandardConfigurationBlock(reader, unitVersionHeader);
                    break;
                case 2:
                    block = ReadProgSubProgramConfigurationBlock(reader, unitVersionHeader);
                    break;
                case 3:
                    block = ReadProgBasicSampleEventBlock(reader, unitVersionHeader);
                    break;
                case 4:
                    block = ReadProgStandardSampleEventBlock(reader, unitVersionHeader);
                    break;
                case 5:
                    // The stop readers take a DataReaderVersion1 and are passed this version 2
                    // reader, so both stop record types are read with one layout in both versions.
                    block = ReadProgStopBlock(reader);
                    break;
                case 6:
                    block = ReadProgSubProgramStopBlock(reader);
                    break;
                case 7:
                    // The generic event has its own version 2 reader, which differs from the
                    // version 1 one only in reading the long text with ReadUnicodeString2ByteSize.
                    block = ReadGenericEventBlockVersion2(reader);
                    break;
                default:
                    throw new ArgumentException("Unknown program block type", "reader");
            }
            return block;
        }



        /// <summary>
        /// Creates an instance of <see cref="ProgBasicConfigurationBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="firmwareVersion"></param>
        /// <returns></returns>

        private static IProgramBlock ReadProgBasicConfigurationBlock(DataReaderVersion1 reader, uint firmwareVersion)
        {
            // Basic configuration layout: program name, bottle configuration and two UInt32 bottle
            // sizes, sample mode, interval flag, UInt16 interval time, interval volume with unit,
            // GUI unit and precision, samples per bottle, bottles per sample, UInt32 sample size,
            // start mode, start time and stop mode.
            var tempblock = new ProgBasicConfigurationBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                ProgramName = reader.ReadAsciiString(),
                BottleConfiguration = reader.ReadUnicodeString(),
                SizeLeftBottle = reader.ReadUInt32(),
                SizeRightBottle = reader.ReadUInt32(),
                SampleMode = reader.ReadUnicodeString(),
                SamplingIntervalFlag = reader.ReadBool(),
                SamplingIntervalTime = reader.ReadUInt16(),
                SamplingIntervalVolume = reader.ReadFloat32(),
                SamplingIntervalVolumeUnit = reader.ReadUnitId(firmwareVersion),
                SamplingIntervalVolumeGuiUnit = reader.ReadUnitId(firmwareVersion),
                SamplingIntervalVolumePrecision = reader.ReadUInt8(),
                SamplesPerBottle = reader.ReadUInt16(),
                BottlesPerSample = reader.ReadUInt8(),
                SampleSize = reader.ReadUInt32(),
                ProgramStartMode = reader.ReadUnicodeString(),
                StartTime = reader.ReadTimeStamp(),
                ProgramStopMode = reader.ReadUnicodeString()
            };

            // The sampling interval volume is the only value with units in this block, so it is
            // the single pair checked.
            tempblock.SamplingIntervalVolumeGuiUnit = VerifyUnitIds(tempblock.SamplingIntervalVolumeGuiUnit, tempblock.SamplingIntervalVolumeUnit);
            return tempblock;
        }

        /// <summary>
        /// Creates an instance of <see cref="ProgBasicConfigurationBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="unitVersionHeader"></param>
        /// <returns></returns>
        private static IProgramBlock ReadProgBasicConfigurationBlock(DataReaderVersion2 reader, UnitVersionHeader unitVersionHeader)
        {
            // Same layout as the version 1 overload, with units read through the unit version
            // header.
            var tempblock = new ProgBasicConfigurationBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                ProgramName = reader.ReadAsciiString(),
                BottleConfiguration = reader.ReadUnicodeString(),
                SizeLeftBottle = reader.ReadUInt32(),
                SizeRightBottle = reader.ReadUInt32(),
                SampleMode = reader.ReadUnicodeString(),
                SamplingIntervalFlag = reader.ReadBool(),
                SamplingIntervalTime = reader.ReadUInt16(),
                SamplingIntervalVolume = reader.ReadFloat32(),
                SamplingIntervalVolumeUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                SamplingIntervalVolumeGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                SamplingIntervalVolumePrecision = reader.ReadUInt8(),
                SamplesPerBottle = reader.ReadUInt16(),
                BottlesPerSample = reader.ReadUInt8(),
                SampleSize = reader.ReadUInt32(),
                ProgramStartMode = reader.ReadUnicodeString(),
                StartTime = reader.ReadTimeStamp(),
                ProgramStopMode = reader.ReadUnicodeString()
            };

            tempblock.SamplingIntervalVolumeGuiUnit = VerifyUnitIds(tempblock.SamplingIntervalVolumeGuiUnit, tempblock.SamplingIntervalVolumeUnit);
            return tempblock;
        }



        // ---------------------------

        /// <summary>
        /// Creates an instance of <see cref="ProgStandardConfigurationBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="firmwareVersion"></param>
        /// <returns></returns>
        private static IProgramBlock ReadProgStandardConfigurationBlock(DataReaderVersion1 reader, uint firmwareVersion)
        {
            // Standard configuration: shares the opening name, bottle configuration and bottle
            // sizes with the basic block, then start mode, start time, a start flow sum with units
            // and precision, stop mode and stop time. There is no sample mode or interval data.
            var tempblock = new ProgStandardConfigurationBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                ProgramName = reader.ReadAsciiString(),
                BottleConfiguration = reader.ReadUnicodeString(),
                SizeLeftBottle = reader.ReadUInt32(),
                SizeRightBottle = reader.ReadUInt32(),
                ProgramStartMode = reader.ReadUnicodeString(),
                ProgramStartTime = reader.ReadTimeStamp(),
                StartFlowSum = reader.ReadFloat32(),
                StartFlowSumUnit = reader.ReadUnitId(firmwareVersion),
                StartFlowSumGuiUnit = reader.ReadUnitId(firmwareVersion),
                StartFlowSumPrecision = reader.ReadUInt8(),
                ProgramStopMode = reader.ReadUnicodeString(),
                ProgramStopTime = reader.ReadTimeStamp()
            };

            // The start flow sum is the only unit pair checked here.
            tempblock.StartFlowSumGuiUnit = VerifyUnitIds(tempblock.StartFlowSumGuiUnit, tempblock.StartFlowSumUnit);
            return tempblock;
        }

        /// <summary>
        /// Creates an instance of <see cref="ProgStandardConfigurationBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="unitVersionHeader"></param>
        /// <returns></returns>
        private static IProgramBlock ReadProgStandardConfigurationBlock(DataReaderVersion2 reader, UnitVersionHeader unitVersionHeader)
        {
            // Same layout as the version 1 standard configuration, with units read through the
            // unit version header.
            var tempblock = new ProgStandardConfigurationBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                ProgramName = reader.ReadAsciiString(),
                BottleConfiguration = reader.ReadUnicodeString(),
                SizeLeftBottle = reader.ReadUInt32(),
                SizeRightBottle = reader.ReadUInt32(),
                ProgramStartMode = reader.ReadUnicodeString(),
                ProgramStartTime = reader.ReadTimeStamp(),
                StartFlowSum = reader.ReadFloat32(),
                StartFlowSumUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                StartFlowSumGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                StartFlowSumPrecision = reader.ReadUInt8(),
                ProgramStopMode = reader.ReadUnicodeString(),
                ProgramStopTime = reader.ReadTimeStamp()
            };

            tempblock.StartFlowSumGuiUnit = VerifyUnitIds(tempblock.StartFlowSumGuiUnit, tempblock.StartFlowSumUnit);
            return tempblock;
        }

        // ---------------------------

        /// <summary>
        /// Creates an instance of <see cref="ProgSubProgramConfigurationBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="firmwareVersion"></param>
        /// <returns></returns>
        private static IProgramBlock ReadProgSubProgramConfigurationBlock(DataReaderVersion1 reader, uint firmwareVersion)
        {
            // Sub-program configuration: the basic configuration layout without bottle
            // configuration, bottle sizes and start time, so start mode and stop mode are read
            // back to back at the end.
            var tempblock = new ProgSubProgramConfigurationBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                ProgramName = reader.ReadAsciiString(),
                SampleMode = reader.ReadUnicodeString(),
                SamplingIntervalFlag = reader.ReadBool(),
                SamplingIntervalTime = reader.ReadUInt16(),
                SamplingIntervalVolume = reader.ReadFloat32(),
                SamplingIntervalVolumeUnit = reader.ReadUnitId(firmwareVersion),
                SamplingIntervalVolumeGuiUnit = reader.ReadUnitId(firmwareVersion),
                SamplingIntervalVolumePrecision = reader.ReadUInt8(),
                SamplesPerBottle = reader.ReadUInt16(),
                BottlesPerSample = reader.ReadUInt8(),
                SampleSize = reader.ReadUInt32(),
                ProgramStartMode = reader.ReadUnicodeString(),
                ProgramStopMode = reader.ReadUnicodeString()
            };

            tempblock.SamplingIntervalVolumeGuiUnit = VerifyUnitIds(tempblock.SamplingIntervalVolumeGuiUnit, tempblock.SamplingIntervalVolumeUnit);
            return tempblock;
        }

        /// <summary>
        /// Creates an instance of <see cref="ProgSubProgramConfigurationBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="unitVersionHeader"></param>
        /// <returns></returns>
        private static IProgramBlock ReadProgSubProgramConfigurationBlock(DataReaderVersion2 reader, UnitVersionHeader unitVersionHeader)
        {
            // Version 2 counterpart with identical field order; only the unit id reads differ.
            var tempblock = new ProgSubProgramConfigurationBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                ProgramName = reader.ReadAsciiString(),
                SampleMode = reader.ReadUnicodeString(),
                SamplingIntervalFlag = reader.ReadBool(),
                SamplingIntervalTime = reader.ReadUInt16(),
                SamplingIntervalVolume = reader.ReadFloat32(),
                SamplingIntervalVolumeUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                SamplingIntervalVolumeGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                SamplingIntervalVolumePrecision = reader.ReadUInt8(),
                SamplesPerBottle = reader.ReadUInt16(),
                BottlesPerSample = reader.ReadUInt8(),
                SampleSize = reader.ReadUInt32(),
                ProgramStartMode = reader.ReadUnicodeString(),
                ProgramStopMode = reader.ReadUnicodeString()
            };

            tempblock.SamplingIntervalVolumeGuiUnit = VerifyUnitIds(tempblock.SamplingIntervalVolumeGuiUnit, tempblock.SamplingIntervalVolumeUnit);
            return tempblock;
        }

        // ---------------------------

        /// <summary>
        /// Creates an instance of <see cref="ProgBasicSampleEventBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="firmwareVersion"></param>
        /// <returns></returns>
        private static IProgramBlock ReadProgBasicSampleEventBlock(DataReaderVersion1 reader, uint firmwareVersion)
        {
            // Basic sample event: name, mode, UInt32 sampling volume, bottle number byte, two
            // UInt16 per-bottle counters, a UInt16 running sample number, result text and flag,
            // flow summary validity flag, then the flow summary group. The flow summary fields are
            // read whatever IsFlowSummaryValid holds.
            var tempblock = new ProgBasicSampleEventBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                ProgramName = reader.ReadAsciiString(),
                SampleMode = reader.ReadUnicodeString(),
                SamplingVolume = reader.ReadUInt32(),
                BottleNumber = reader.ReadUInt8(),
                MaxSamplesForThisBottle = reader.ReadUInt16(),
                SampleNumberForThisBottle = reader.ReadUInt16(),
                RunningSampleNumber = reader.ReadUInt16(),
                Result = reader.ReadUnicodeString(),
                ResultFlag = reader.ReadBool(),
                IsFlowSummaryValid = reader.ReadBool(),
                FlowSummary = reader.ReadFloat32(),
                FlowSummaryUnit = reader.ReadUnitId(firmwareVersion),
                FlowSummaryGuiUnit = reader.ReadUnitId(firmwareVersion),
                FlowSummaryPrecision = reader.ReadUInt8()
            };

            // The flow summary GUI unit falls back to its standard unit when Undefined, and an
            // Undefined standard unit throws even when IsFlowSummaryValid is false.
            tempblock.FlowSummaryGuiUnit = VerifyUnitIds(tempblock.FlowSummaryGuiUnit, tempblock.FlowSummaryUnit);
            return tempblock;
        }

        /// <summary>
        /// Creates an instance of <see cref="ProgBasicSampleEventBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="unitVersionHeader"></param>
        /// <returns></returns>
        private static IProgramBlock ReadProgBasicSampleEventBlock(DataReaderVersion2 reader, UnitVersionHeader unitVersionHeader)
        {
            // Version 2 counterpart of the basic sample event, with the same field order and a
            // UInt16 running sample number.
            var tempblock = new ProgBasicSampleEventBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                ProgramName = reader.ReadAsciiString(),
                SampleMode = reader.ReadUnicodeString(),
                SamplingVolume = reader.ReadUInt32(),
                BottleNumber = reader.ReadUInt8(),
                MaxSamplesForThisBottle = reader.ReadUInt16(),
                SampleNumberForThisBottle = reader.ReadUInt16(),
                RunningSampleNumber = reader.ReadUInt16(),
                Result = reader.ReadUnicodeString(),
                ResultFlag = reader.ReadBool(),
                IsFlowSummaryValid = reader.ReadBool(),
                FlowSummary = reader.ReadFloat32(),
                FlowSummaryUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                FlowSummaryGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                FlowSummaryPrecision = reader.ReadUInt8()
            };

            tempblock.FlowSummaryGuiUnit = VerifyUnitIds(tempblock.FlowSummaryGuiUnit, tempblock.FlowSummaryUnit);
            return tempblock;
        }

        // ---------------------------

        /// <summary>
        /// Creates an instance of <see cref="ProgStandardSampleEventBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="firmwareVersion"></param>
        /// <returns></returns>
        private static IProgramBlock ReadProgStandardSampleEventBlock(DataReaderVersion1 reader, uint firmwareVersion)
        {
            // Same as the basic sample event except that RunningSampleNumber is a UInt32 rather
            // than a UInt16 and the result text goes into SampleResult, so every field after the
            // running number sits two bytes further on than in the basic layout.
            var tempblock = new ProgStandardSampleEventBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                ProgramName = reader.ReadAsciiString(),
                SampleMode = reader.ReadUnicodeString(),
                SamplingVolume = reader.ReadUInt32(),
                BottleNumber = reader.ReadUInt8(),
                MaxSamplesForThisBottle = reader.ReadUInt16(),
                SampleNumberForThisBottle = reader.ReadUInt16(),
                RunningSampleNumber = reader.ReadUInt32(),
                SampleResult = reader.ReadUnicodeString(),
                ResultFlag = reader.ReadBool(),
                IsFlowSummaryValid = reader.ReadBool(),
                FlowSummary = reader.ReadFloat32(),
                FlowSummaryUnit = reader.ReadUnitId(firmwareVersion),
                FlowSummaryGuiUnit = reader.ReadUnitId(firmwareVersion),
                FlowSummaryPrecision = reader.ReadUInt8()
            };

            // Same flow summary unit check as the basic sample event.
            tempblock.FlowSummaryGuiUnit = VerifyUnitIds(tempblock.FlowSummaryGuiUnit, tempblock.FlowSummaryUnit);
            return tempblock;
        }

        /// <summary>
        /// Creates an instance of <see cref="ProgStandardSampleEventBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="unitVersionHeader"></param>
        /// <returns></returns>
        private static IProgramBlock ReadProgStandardSampleEventBlock(DataReaderVersion2 reader, UnitVersionHeader unitVersionHeader)
        {
            // Version 2 counterpart, also with a UInt32 running sample number.
            var tempblock = new ProgStandardSampleEventBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                ProgramName = reader.ReadAsciiString(),
                SampleMode = reader.ReadUnicodeString(),
                SamplingVolume = reader.ReadUInt32(),
                BottleNumber = reader.ReadUInt8(),
                MaxSamplesForThisBottle = reader.ReadUInt16(),
                SampleNumberForThisBottle = reader.ReadUInt16(),
                RunningSampleNumber = reader.ReadUInt32(),
                SampleResult = reader.ReadUnicodeString(),
                ResultFlag = reader.ReadBool(),
                IsFlowSummaryValid = reader.ReadBool(),
                FlowSummary = reader.ReadFloat32(),
                FlowSummaryUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                FlowSummaryGuiUnit = reader.ReadUnitIdByVersion(unitVersionHeader),
                FlowSummaryPrecision = reader.ReadUInt8()
            };

            tempblock.FlowSummaryGuiUnit = VerifyUnitIds(tempblock.FlowSummaryGuiUnit, tempblock.FlowSummaryUnit);
            return tempblock;
        }

        // ---------------------------

        /// <summary>
        /// Reads a program stop block.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private static IProgramBlock ReadProgStopBlock(DataReaderVersion1 reader)
        {
            // Program stop and sub-program stop share this three-field layout; only the
            // ProgramBlockType given to the ProgStopBlock constructor tells them apart.
            var tempblock = new ProgStopBlock(ProgramBlockType.ProgramStop)
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                ProgramName = reader.ReadAsciiString()
            };
            return tempblock;
        }

        /// <summary>
        /// Reads a sub-program stop block.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private static IProgramBlock ReadProgSubProgramStopBlock(DataReaderVersion1 reader)
        {
            // Reads exactly what ReadProgStopBlock reads; the SubProgramStop type is the only
            // difference.
            var tempblock = new ProgStopBlock(ProgramBlockType.SubProgramStop)
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                ProgramName = reader.ReadAsciiString()
            };
            return tempblock;
        }

        // ---------------------------

        /// <summary>
        /// Creates an instance of <see cref="ProgGenericEventBlock"/> from the data reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private static IProgramBlock ReadGenericEventBlock(DataReaderVersion1 reader)
        {
            // Version 1 generic event: both the short and the long text use ReadUnicodeString.
            var tempblock = new ProgGenericEventBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                EventTextShort = reader.ReadUnicodeString(),
                EventTextLong = reader.ReadUnicodeString()
            };
            return tempblock;
        }

        /// <summary>
        /// Version 2 generic event: the short text uses ReadUnicodeString and the long text
        /// ReadUnicodeString2ByteSize, the same split that separates ReadDiagBlockVersion2 from
        /// ReadDiagBlock.
        /// </summary>
        private static IProgramBlock ReadGenericEventBlockVersion2(DataReaderVersion2 reader)
        {
            var tempblock = new ProgGenericEventBlock()
            {
                TimeStamp = reader.ReadTimeStamp(),
                DaylightSavingTime = reader.ReadBool(),
                EventTextShort = reader.ReadUnicodeString(),
                EventTextLong = reader.ReadUnicodeString2ByteSize()
            };
            return tempblock;
        }

        // ---------------------------

        /// <summary>
        /// Verifies the unit id's.
        /// </summary>
        /// <param name="guiUnitId">
        /// The gui unit id.
        /// </param>
        /// <param name="standardUnitId">
        /// The standard unit id.
        /// </param>
        /// <returns>
        /// A unit id.
        /// </returns>
        private static AutoRanging.UnitId VerifyUnitIds(AutoRanging.UnitId guiUnitId, AutoRanging.UnitId standardUnitId)
        {
            // The standard unit is checked first, so an Undefined standard unit throws IOException
            // even when the GUI unit is defined.
            if (standardUnitId == AutoRanging.UnitId.Undefined)
            {
                throw new IOException("Unknown standard UnitId");
            }

            // An Undefined GUI unit falls back to the standard unit; otherwise the GUI unit is
            // kept. Example: GUI Undefined with standard X gives X; GUI Y with standard X gives Y.
            if (guiUnitId == AutoRanging.UnitId.Undefined)
            {
                return standardUnitId;
            }

            return guiUnitId;
        }
    }
}
