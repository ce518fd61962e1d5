/*
 * Reads and splits the record files of the older recorders, which are big-endian byte streams. A
 * configuration section starts with ConfigurationStartTag and a chain of DataDesc blocks;
 * GetConfigBlockLength finds its end by walking the blocks' lengths. Data blocks follow, padded
 * with 0x00 or 0xFF up to sector ends. ParseRecordTimSpan walks the data blocks, checks each BCC
 * and collects the earliest begin time and the latest end time. SplitRecordDataFiles cuts the data
 * at block boundaries into files that each start with a copy of the configuration. The remaining
 * helpers decode strings, fixed-point numbers and bits for subclasses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder
{
    /// <summary>
    /// Base interpreter of the record files of the older recorders (Memograph, Memograph S, Ecograph, Ecograph A, Ecograph C).
    /// A file holds the configuration (start tag, then <see cref="DataDesc"/> blocks) followed by the data blocks
    /// (start tag, id, length, standard time flag, begin time, data sets, carry over, end time, BCC, length, end tag).
    /// </summary>
    public abstract class RecorderStorageInterpreter2 : RecorderStorageInterpreter
    {
        #region Constants

        protected const byte ConfigurationStartTag = 0x05;
        protected const byte DataBlockStartTag = 0x01;
        private const string ConfigFileExtension = ".set";
        private const string DataFileExtension = ".dat";

        /// <summary>
        /// Windows code page 1252, used for every "Ansi" string decoded here.
        /// </summary>
        private static readonly Encoding AnsiEncoding = Encoding.GetEncoding(1252);

        #endregion

        #region Overrides of RecorderStorageInterpreter

        public override MassStorageQuality CanParse(string file)
        {
            if (file == null || !File.Exists(file))
            {
                Logger.Info("Can't open the file to read stored record file header. File: " + file);
                return MassStorageQuality.MassStorageNotFound;
            }

            try
            {
                using (var br = new EndianBinaryReader(EndianBitConverter.Big, new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.Default))
                {
                    // A quick check of the first byte; IsConfigurationKnown is only asked when the
                    // file starts with the configuration tag.
                    if (br.BaseStream.Length == 0 || br.ReadByte() != ConfigurationStartTag)
                    {
                        return MassStorageQuality.MassStorageNotKnown;
                    }
                    // Rewinds so IsConfigurationKnown sees the file from its start tag.
                    br.BaseStream.Position = 0;
                    return IsConfigurationKnown(br) ? MassStorageQuality.Ok : MassStorageQuality.MassStorageNotKnown;
                }
            }
            catch (IOException ioException)
            {
                Logger.Error("RecorderStorageInterpreter2.CanParse IOException Error. File: " + file + " Error: " + ioException);
                // An I/O failure, such as a locked file, is reported as not found; other errors
                // fall through to not known.
                return MassStorageQuality.MassStorageNotFound;
            }
            catch (Exception ex)
            {
                Logger.Error("RecorderStorageInterpreter2.CanParse Exception Error. File: " + file + " Error: " + ex);
            }

            return MassStorageQuality.MassStorageNotKnown;
        }

        public override MassStorageQuality ParseRecordTimSpan(string file, out DateTime? beginTime, out DateTime? endTime)
        {
            beginTime = null;
            endTime = null;

            if (file == null || !File.Exists(file))
            {
                Logger.Info("Can't open the file to read record timespan. File: " + file);
                return MassStorageQuality.MassStorageNotFound;
            }

            try
            {
                using (var br = new EndianBinaryReader(EndianBitConverter.Big, new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.Default))
                {
                    // GetConfigBlockLength throws a DeviceClientException when the file has no
                    // configuration tag; the catch below maps that to MassStorageDamaged.
                    br.BaseStream.Position = GetConfigBlockLength(br);
                    StepOverUnusedSectorData(br, 0);
                    // A block needs at least 17 bytes, so a shorter tail ends the scan without an
                    // error.
                    while (br.BaseStream.Position + 17 <= br.BaseStream.Length)
                    {
                        var start = br.BaseStream.Position;
                        br.ReadByte();
                        br.ReadUInt16();
                        // The start tag and block id are read only to reach the block length at
                        // offset 3.
                        var blockLen = br.ReadUInt16();
                        // A bad BCC on any one block fails the whole file as damaged, even if
                        // earlier blocks were fine.
                        if (!IsChecksumValid(br, blockLen, start))
                        {
                            Logger.Error("Can't read record time span - data block is invalid. File: " + file);
                            return MassStorageQuality.MassStorageDamaged;
                        }
                        // Skips the standard-time flag; the begin time follows at offset 6.
                        br.ReadByte();
                        var begin = GetRecordTime(br);
                        // The end time is the first of the last 8 bytes, which hold end time (4),
                        // BCC (1), length (2) and end tag (1).
                        br.BaseStream.Position = start + blockLen - 8;
                        var end = GetRecordTime(br);
                        // Blocks need not be in time order; the earliest begin and the latest end
                        // over all blocks are kept.
                        if (!beginTime.HasValue || begin < beginTime.Value)
                        {
                            beginTime = begin;
                        }
                        if (!endTime.HasValue || end > endTime.Value)
                        {
                            endTime = end;
                        }
                        br.BaseStream.Position = start + blockLen;
                        StepOverUnusedSectorData(br, blockLen);
                    }
                }

                // A file with a configuration but no complete data block reports MassStorageEmpty.
                return beginTime.HasValue ? MassStorageQuality.Ok : MassStorageQuality.MassStorageEmpty;
            }
            catch (DeviceClientException)
            {
                return MassStorageQuality.MassStorageDamaged;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "RecorderStorageInterpreter2.ParseRecordTimSpan Exception. File: " + file);
                // Any other exception is logged and rethrown as a DeviceClientException with the
                // original message.
                throw new DeviceClientException(DeviceAccessCodes.UndefinedException, DeviceAccessCatgories.RecorderCommunication, ex.Message);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Splits the record data read from the device (&lt;fileName&gt;.set and &lt;fileName&gt;.dat in dir) into
        /// record files of at most maxFileSize bytes, each holding the configuration and whole data blocks.
        /// </summary>
        public List<string> SplitRecordDataFiles(string dir, string fileName, int maxFileSize)
        {
            return SplitRecordDataFiles(dir, fileName, dir, fileName, maxFileSize);
        }

        /// <summary>
        /// Splits the record data &lt;sourceName&gt;.dat (configuration from &lt;sourceName&gt;.set, else from the start of
        /// the data file) into the files &lt;targetName&gt;-&lt;n&gt;.dat in targetDir of at most maxFileSize bytes each.
        /// </summary>
        public List<string> SplitRecordDataFiles(string sourceDir, string sourceName, string targetDir, string targetName, int maxFileSize)
        {
            var configFile = Path.Combine(sourceDir, sourceName + ConfigFileExtension);
            var dataFile = Path.Combine(sourceDir, sourceName + DataFileExtension);
            // A missing data file is treated as empty, which still produces one output file
            // holding only the configuration.
            var data = File.Exists(dataFile) ? File.ReadAllBytes(dataFile) : new byte[0];
            byte[] config;
            var dataStart = 0;
            // When the data file starts with its own configuration, dataStart skips it. If a .set
            // file exists, its bytes are used instead, so the configuration is not written twice.
            if (data.Length > 0 && data[0] == ConfigurationStartTag)
            {
                using (var br = new EndianBinaryReader(EndianBitConverter.Big, new MemoryStream(data), Encoding.Default))
                {
                    dataStart = (int)GetConfigBlockLength(br);
                }
            }
            if (File.Exists(configFile))
            {
                config = File.ReadAllBytes(configFile);
            }
            else
            {
                // No .set file: the configuration is copied from the front of the data file. It is
                // empty when the data file has no configuration tag.
                config = new byte[dataStart];
                Array.Copy(data, config, dataStart);
            }

            var result = new List<string>();
            var chunkStart = dataStart;
            var pos = dataStart;
            while (pos < data.Length)
            {
                var next = data.Length;
                // The block length is the big-endian ushort at offsets 3 and 4. A byte that is not
                // a start tag sends the rest of the data into the current chunk as one piece.
                if (data[pos] == DataBlockStartTag && pos + 5 <= data.Length)
                {
                    // Math.Max(5, …) makes every step move forward, even when the stored length is
                    // 0, so the loop ends on damaged data.
                    next = Math.Min(data.Length, pos + Math.Max(5, (data[pos + 3] << 8) | data[pos + 4]));
                    // The sector padding after a block counts as part of that block, so no output
                    // file starts with padding.
                    while (next < data.Length && (data[next] == 0x00 || data[next] == 0xFF))
                    {
                        next++;
                    }
                }
                // Cuts before the block at pos when adding it would exceed the limit. Example with
                // a 100-byte configuration, a limit of 1000 and blocks of 300 bytes: three blocks
                // give 100+900 = 1000, which is kept. The fourth would make 1300, so the first
                // file holds 900 data bytes. A single block larger than the limit still gets a
                // file of its own.
                if (pos > chunkStart && config.Length + next - chunkStart > maxFileSize)
                {
                    result.Add(WriteRecordFile(targetDir, targetName, result.Count, config, data, chunkStart, pos - chunkStart));
                    chunkStart = pos;
                }
                pos = next;
            }
            // Writes the remaining chunk; when no file was written yet, one file is written even
            // if there is no data.
            if (chunkStart < data.Length || result.Count == 0)
            {
                result.Add(WriteRecordFile(targetDir, targetName, result.Count, config, data, chunkStart, data.Length - chunkStart));
            }
            return result;
        }

        private static string WriteRecordFile(string dir, string name, int index, byte[] config, byte[] data, int offset, int count)
        {
            // Files are named <name>-<index>.dat, with indices counting from 0 in the order
            // written; an existing file of that name is overwritten.
            var file = Path.Combine(dir, name + "-" + index + DataFileExtension);
            using (var stream = new FileStream(file, FileMode.Create, FileAccess.Write))
            {
                stream.Write(config, 0, config.Length);
                stream.Write(data, offset, count);
            }
            return file;
        }

        /// <summary>
        /// Reads the configuration start tag at the current position and returns the end position of the configuration;
        /// the reader stands at the first <see cref="DataDesc"/> afterwards.
        /// </summary>
        protected long GetConfigBlockLength(EndianBinaryReader br)
        {
            if (br.ReadByte() != ConfigurationStartTag)
            {
                throw new DeviceClientException(DeviceAccessCodes.InvalidConfigurationFile, DeviceAccessCatgories.MassStorage);
            }
            var first = br.BaseStream.Position;
            var end = first;
            // Each DataDesc gives its own block length, so the walk jumps from one descriptor to
            // the next. It stops at the first id that is not in CControlChars or at a length below
            // DataDesc.Size; the second check keeps the loop moving forward.
            while (end + DataDesc.Size <= br.BaseStream.Length)
            {
                br.BaseStream.Position = end;
                var desc = new DataDesc(br);
                if (!Enum.IsDefined(typeof(CControlChars), desc.BlockId) || desc.BlockLen < DataDesc.Size)
                {
                    break;
                }
                end += desc.BlockLen;
            }
            br.BaseStream.Position = first;
            // The value is an absolute stream position, capped at the stream length because the
            // last block length may reach past the end.
            return Math.Min(end, br.BaseStream.Length);
        }

        /// <summary>
        /// Program name (ANSI) of the configuration that starts at the current position.
        /// </summary>
        protected string GetAnsiProgrammInfo(EndianBinaryReader br)
        {
            return ReadProgrammInfo(br, AnsiEncoding);
        }

        /// <summary>
        /// Program name (ASCII) of the configuration that starts at the current position.
        /// </summary>
        protected string GetProgrammInfo(EndianBinaryReader br)
        {
            return ReadProgrammInfo(br, Encoding.ASCII);
        }

        /// <summary>
        /// The stream position is restored in finally, so callers can read the program name without
        /// losing their place, even when an exception is thrown.
        /// </summary>
        private string ReadProgrammInfo(EndianBinaryReader br, Encoding encoding)
        {
            var pos = br.BaseStream.Position;
            try
            {
                GetConfigBlockLength(br);
                var desc = new DataDesc(br);
                if (!IsNextBlockEntryValid(desc.BlockId, CControlChars.ALLGEMEIN_DESCR))
                {
                    return string.Empty;
                }
                // The program name is the first 8 bytes after the first descriptor; it is cut at a
                // zero byte and trimmed.
                return ToString(br.ReadBytes(8), encoding).Trim();
            }
            finally
            {
                br.BaseStream.Position = pos;
            }
        }

        /// <summary>
        /// The next configuration block must be the expected one; the general block has three kinds.
        /// </summary>
        protected bool IsNextBlockEntryValid(CControlChars blockId, CControlChars expected)
        {
            // Accepting the two variant ids lets every recorder type's general block pass as
            // ALLGEMEIN_DESCR.
            return blockId == expected || (expected == CControlChars.ALLGEMEIN_DESCR &&
                (blockId == CControlChars.ALLGEMEIN_DESCR_C || blockId == CControlChars.ALLGEMEIN_DESCR_ATA));
        }

        /// <summary>
        /// Checks the BCC (XOR of all bytes from the start tag up to the BCC) of the data block at startPos;
        /// the reader position stays.
        /// </summary>
        protected bool IsChecksumValid(EndianBinaryReader br, ushort blockLen, long startPos)
        {
            var prevPos = br.BaseStream.Position;
            try
            {
                // A length below the 17-byte minimum, or a block running past the end of the
                // stream, is reported as a bad checksum and is not read.
                if (blockLen < 17 || startPos + blockLen > br.BaseStream.Length)
                {
                    return false;
                }
                br.BaseStream.Position = startPos;
                // Covers every byte before the BCC, which sits 4 bytes from the block end.
                // Example: a block starting with 0x01, 0x00, 0x11 and nothing else before the BCC
                // needs a BCC of 0x10.
                var data = br.ReadBytes(blockLen - 4);
                byte bcc = 0;
                foreach (var b in data)
                {
                    bcc ^= b;
                }
                return bcc == br.ReadByte();
            }
            finally
            {
                br.BaseStream.Position = prevPos;
            }
        }

        /// <summary>
        /// Steps over the unused rest of a sector (0x00 or 0xFF) behind a data block.
        /// </summary>
        protected void StepOverUnusedSectorData(EndianBinaryReader br, ushort blockLen)
        {
            while (br.BaseStream.Position < br.BaseStream.Length)
            {
                // Scanning stops at the first byte that is neither 0x00 nor 0xFF; at the end of
                // the stream the position stays at the end.
                var b = br.ReadByte();
                if (b != 0x00 && b != 0xFF)
                {
                    // Steps back so the next read starts at the block start tag just found.
                    br.BaseStream.Position--;
                    return;
                }
            }
        }

        /// <summary>
        /// Record time: seconds since 01.01.1984 (4 bytes).
        /// </summary>
        protected DateTime GetRecordTime(EndianBinaryReader br)
        {
            return GetRecordTime(br, 0);
        }

        /// <summary>
        /// Example: value 5 (binary 101) gives true for index 0 and 2 and false for index 1.
        /// </summary>
        protected bool IsBitEnabled(int value, int index)
        {
            return ((value >> index) & 0x01) == 0x01;
        }

        protected ushort GetMessageCategory(int category)
        {
            return (ushort)category;
        }

        protected string GetAsciiStrFromAnsiBytes(byte[] bytes)
        {
            return ToString(bytes, AnsiEncoding);
        }

        /// <summary>
        /// Fixed point value of the device: value / 10^commaDigits.
        /// </summary>
        protected float GetPointValue(int value, int commaDigits)
        {
            // Example: value 12345 with 2 comma digits gives 123.45; 0 comma digits returns the
            // value unchanged.
            return (float)(value / Math.Pow(10, commaDigits));
        }

        /// <summary>
        /// Reads an ANSI string of fixed length; the string ends at the first zero byte.
        /// </summary>
        protected string ReadAnsiString(EndianBinaryReader br, int length)
        {
            return ToString(br.ReadBytes(length), AnsiEncoding);
        }

        protected string ReadAnsiString(EndianBinaryReader br, int length, bool isEncrypted)
        {
            if (isEncrypted)
            {
                // Encrypted texts always throw NotSupportedException; only the plain path decodes
                // anything.
                throw new NotSupportedException("The cipher of encrypted Memograph S texts is not known.");
            }
            return ReadAnsiString(br, length);
        }

        protected EndianBinaryReader GetEncryptedReader(EndianBinaryReader br, int offset, int length)
        {
            // Every call throws NotSupportedException, whatever the arguments.
            throw new NotSupportedException("The cipher of encrypted Memograph S configurations is not known.");
        }

        private static string ToString(byte[] bytes, Encoding encoding)
        {
            // Decoding stops at the first zero byte. For example, the bytes 'A', 'B', 0, 'C' give
            // "AB", and with no zero byte the whole array is decoded.
            var length = Array.IndexOf(bytes, (byte)0);
            return encoding.GetString(bytes, 0, length < 0 ? bytes.Length : length);
        }

        #endregion
    }
}
