using System;
using System.IO;
using System.Security.Cryptography;
using System.Globalization;


namespace Jalvirio.Fdm.Common.ArchivService.BinaryFile
{
    /// <summary>
    /// Handles Splitting file into multiple volumes. So that data of each volume can be written 
    /// or read independently. This Class is implemented only for internal use within the namespace
    /// and is not intended to be used outside these scope
    /// </summary>
    /// <example>when data of size 700MB is written to the SplitFile with volume size 650MB two 
    /// volumes are created at the specified location. Files being named as like baseFileName.Zip for
    /// first volume and baseFileName.001 for second</example>
    internal class SplitFileStream:Stream
    {
        /// <summary>
        /// Fixed size of md5 hash. It is the length of byte array obtained by <see cref="MD5CryptoServiceProvider"/>
        /// </summary>
        private const int MD5_HASH_SIZE = 16;

        /// <summary>
        /// Fixed size of integer type to save file version as byte[]
        /// </summary>
        private const int FILE_VER_SIZE = 4;

        /// <summary>
        /// Fixed size of integer type to save deivce number as byte[]
        /// </summary>
        private const int DEVICE_NUM_SIZE = 4;

        /// <summary>
        /// The current filestream with which I/O is handled
        /// </summary>
        private FileStream m_fileStream;

        /// <summary>
        /// File Mode with which file volumes will be opened
        /// </summary>
        private readonly FileMode m_fileMode;

        /// <summary>
        /// File access with which file volumes will be opened
        /// </summary>
        private readonly FileAccess m_fileAccess;

        /// <summary>
        /// Name of the first file volume/complete archive file
        /// </summary>
        private readonly string m_fileName;

        /// <summary>
        /// Initializes a new instance of the SplitFile class with the specified FilePath,FileMode and FileAccess.
        /// Specifies that no splitting should occur
        /// </summary>
        /// <param name="fileName">Path of the file to be accessed.</param>
        /// <param name="fileMode">A FileMode Const that determines how to open or create a file.</param>
        /// <param name="fileAccess">A FileAccess Const that determines ho the access the file.
        /// This parameter does not accepts FileAccess.ReadWrite</param>
        public SplitFileStream(string fileName, FileMode fileMode, FileAccess fileAccess) : this(fileName, fileMode, fileAccess, -1)
        {
        }

        /// <summary>
        /// size of file volume to be split into
        /// </summary>
        private readonly long m_volumeSize = -1;

        /// <summary>
        /// current volume file being accessed
        /// </summary>
        private int m_volumeCount = -1;

        /// <summary>
        /// A java style magic number to identify that the file being read is ZipStream file
        /// </summary>
        private readonly byte[] m_magicNumber = new byte[]
                                                    {
                                                        0x99, 0x38, 0xD7, 0x82,
                                                        0x83, 0x8E, 0x4A, 0xDC,
                                                        0x9C, 0x25, 0xC3, 0x4E,
                                                        0x6E, 0x8D, 0x9A, 0x66
                                                    };

        /// <summary>
        /// Initializes a new instance of the SplitFile class with the specified FilePath,FileMode,
        /// FileAccess and VolumeSize.
        /// </summary>
        /// <param name="fileName">Path of the file to be accessed</param>
        /// <param name="fileMode">A FileMode Const that determines how to open or create a file</param>
        /// <param name="fileAccess">A FileAccess Const that determines ho the access the file. This parameter 
        /// does not accepts FileAccess.ReadWrite</param>
        /// <param name="volumeSize">Size of each volume to be created.It must be greater than
        /// the length of the magic number plus the md5 hash size. 
        /// A value of -1 specifies that no splitting should take place.</param>
        public SplitFileStream(string fileName, FileMode fileMode, FileAccess fileAccess, long volumeSize)
        {
            if (fileAccess == FileAccess.ReadWrite)
            {
                throw new ArgumentException(Resources.ArchiveService.Resources.Str_SplitFileStream_ReadAndWriteModeNotSupported, @"fileAccess");    
            }
            if (fileAccess == FileAccess.Write)
            {
                if (volumeSize > 0 && volumeSize < MD5_HASH_SIZE + m_magicNumber.Length + 1)
                {
                    throw new ArgumentException(Resources.ArchiveService.Resources.Str_SplitFileStream_VolumeSizeTooLow, @"volumeSize");    
                }
            }
            
            m_volumeSize = volumeSize;
            m_fileMode = fileMode;
            m_fileAccess = fileAccess;
            m_fileName = fileName;

            if (m_fileAccess == FileAccess.Read)
            {
                TestAllVolumes();    
            }

            if (m_fileMode == FileMode.Open || m_fileMode == FileMode.Append)
            {
                ReadFileVersionAndDeviceNumber();
            }
            if (m_fileAccess == FileAccess.Read)
            {
                if (OpenNextVolume() == false)
                {
                    throw new ZipStreamException(Resources.ArchiveService.Resources.Str_SplitFileStream_CouldNotOpenFile,m_fileName);
                }
            }
            else if (m_fileAccess == FileAccess.Write)
            {
                if (m_fileMode == FileMode.Create)
                {
                    if (OpenNextVolume() == false)
                    {
                        throw new ZipStreamException(Resources.ArchiveService.Resources.Str_SplitFileStream_CouldNotOpenFile, m_fileName);
                    }   
                }
                else if (m_fileMode == FileMode.Append)
                {
                    OpenFirstFileToAppend();    
                }
                else
                {
                    throw new ArgumentException(Resources.ArchiveService.Resources.Str_ZipStream_InvalidValue, @"fileAccess");
                }
            }
            else
            {
                throw new ArgumentException(Resources.ArchiveService.Resources.Str_ZipStream_InvalidValue, @"fileAccess");
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the Stream and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only 
        /// unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_fileStream != null)
                {
                    CloseCurrentFile();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports reading.
        /// </summary>
        public override bool CanRead
        {
            get
            {
                if (m_fileStream == null)
                {
                    return false;
                }
                return m_fileStream.CanRead;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports seeking.
        /// </summary>
        public override bool CanSeek
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports writing
        /// </summary>
        public override bool CanWrite
        {
            get
            {
                if (m_fileStream == null)
                {
                    return false;
                }
                return m_fileStream.CanWrite;
            }
        }

        /// <summary>
        /// Clears buffers for this stream and causes any buffered data to be written to the underlying device.
        /// </summary>
        public override void Flush()
        {
            if (m_fileStream != null)
            {
                m_fileStream.Flush();
            }
        }
        /// <summary>
        /// Gets the length in bytes of the stream
        /// </summary>
        public override long Length
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// gets or sets the position within the current stream
        /// </summary>
        public override long Position
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Reads a sequence of bytes from the current stream and advances the position within the 
        /// stream by the number of bytes read.
        /// </summary>
        /// <param name="buffer">An array of bytes. When this method returns, the buffer contains 
        /// specified byte array with the values between offset and (offset+count-1) replaced by the
        /// bytes read from the current source</param>
        /// <param name="offset">The zero based index in the source at which to begin storing the data read from 
        /// the current stream</param>
        /// <param name="count">The maximum number of bytes to be read from the current stream</param>
        /// <returns>The total number of bytes read into the buffer. This might be less than the number
        /// of bytes requested if that number of bytes are not currently available </returns>
        public override int Read(byte[] buffer, int offset, int count)
        {
            int totalBytesRead = 0;
            while (totalBytesRead < count)
            {
                if (m_fileStream == null)
                {
                    return totalBytesRead;
                }
                long remainingBytesInCurrentVolume = m_fileStream.Length - m_fileStream.Position;
                long bytesToReadFromCurrentVolume = Math.Min(remainingBytesInCurrentVolume, (count - totalBytesRead));

                totalBytesRead += m_fileStream.Read(buffer, offset + totalBytesRead, (int)bytesToReadFromCurrentVolume);
                if (totalBytesRead < count)
                {
                    bool result = OpenNextVolume();
                    //Since continuing volume does not exist return with the bytes read so far
                    if (result == false)
                    {
                        return totalBytesRead;
                    }
                }
            }
            return totalBytesRead;
        }

        /// <summary>
        /// Not Supported
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="origin"></param>
        /// <returns></returns>
        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not Supported
        /// </summary>
        /// <param name="value"></param>
        public override void SetLength(long value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Writes a sequence of bytes to the current stream and advances the current position within this stream by the 
        /// number of bytes written.
        /// </summary>
        /// <param name="buffer">An Array of bytes. This method copies count bytes from buffer to the current stream.</param>
        /// <param name="offset">The zero based byte offset in the current stream at which to begin copying bytes from </param>
        /// <param name="count">The number of bytes to be written to the current stream</param>
        public override void Write(byte[] buffer, int offset, int count)
        {
            if (m_volumeSize <= 0)
            {
                m_fileStream.Write(buffer, offset, count);
                return;
            }

            int totalBytesWritten = 0;
            while (totalBytesWritten < count)
            {
                long remainingBytesOnCurrentVolume = m_volumeSize - m_fileStream.Position;
                long bytesToWriteToCurrentVolume = Math.Min(remainingBytesOnCurrentVolume, (count - totalBytesWritten));
                m_fileStream.Write(buffer, offset + totalBytesWritten, (int)bytesToWriteToCurrentVolume);
                totalBytesWritten += (int)bytesToWriteToCurrentVolume;
                if (totalBytesWritten < count)
                {
                    bool result = OpenNextVolume();
                    if (result == false)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the file version at the begining of file volume
        /// </summary>
        /// <param name="fileVersion"></param>
        public void WriteFileVersion(int fileVersion)
        {
            long currentPos = m_fileStream.Position;
            //If only md5 is written to the file, set the position of file pointer at begining of
            //file version
            m_fileStream.Seek(m_magicNumber.Length + MD5_HASH_SIZE, SeekOrigin.Begin);
            m_fileStream.Write(BitConverter.GetBytes(fileVersion), 0, FILE_VER_SIZE);
            if (m_fileStream.Position < currentPos)
            {
                m_fileStream.Seek(currentPos, SeekOrigin.Begin);    
            }
        }

        /// <summary>
        /// Writes the device number for the current file volume
        /// </summary>
        /// <param name="deviceNumber"></param>
        public void WriteDeviceNumber(int deviceNumber)
        {
            long currentPos = m_fileStream.Position;
            //If only md5 and file version is written to the file, set the position of file pointer 
            //at begining of device number
            m_fileStream.Seek(m_magicNumber.Length + MD5_HASH_SIZE + FILE_VER_SIZE, SeekOrigin.Begin);
            m_fileStream.Write(BitConverter.GetBytes(deviceNumber), 0, DEVICE_NUM_SIZE);
            //Shift it back to current Position
            if (m_fileStream.Position < currentPos)
            {
                m_fileStream.Seek(currentPos, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Reads File Version and device number in file volume
        /// </summary>
        private void ReadFileVersionAndDeviceNumber()
        {
            FileVersion = 0;
            DeviceNumber = 0;
            if ((m_fileMode != FileMode.Open) &&
                (m_fileMode != FileMode.Append))
            {
                return;
            }

            string fileName = GetVolumeFileName(0);
            if (File.Exists(fileName) == false)
            {
                return;
            }

            using (var tmpFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                tmpFileStream.Seek(m_magicNumber.Length + MD5_HASH_SIZE, SeekOrigin.Begin);
                byte[] fileVersion = new byte[FILE_VER_SIZE];
                byte[] deviceNumber = new byte[DEVICE_NUM_SIZE];
                tmpFileStream.Read(fileVersion, 0, fileVersion.Length);
                tmpFileStream.Read(deviceNumber, 0, deviceNumber.Length);
                FileVersion = BitConverter.ToInt32(fileVersion, 0);
                DeviceNumber = BitConverter.ToInt32(deviceNumber, 0);    
            }
        }

        /// <summary>
        /// File Version of the Archived file
        /// </summary>
        public int FileVersion { get; private set; }

        /// <summary>
        /// Device Number of the archived file
        /// </summary>
        public int DeviceNumber { get; private set; }

        /// <summary>
        /// Compares two byte arrays
        /// </summary>
        /// <param name="buffer1"></param>
        /// <param name="buffer2"></param>
        /// <returns>True if both arrays are same</returns>
        private static bool CompareBuffers(byte[] buffer1, byte[] buffer2)
        {
            if (buffer1.Length != buffer2.Length)
            {
                return false;
            }

            for (int i = 0; i < buffer1.Length; i++)
            {
                if (buffer1[i] != buffer2[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// tests volumes for corruption in their Headers
        /// </summary>
        private void TestAllVolumes()
        {
            try
            {
                int volumeCount = 0;
                string fileName = GetVolumeFileName(volumeCount);
                while (File.Exists(fileName))
                {
                    using (var file = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        byte[] buffer = new byte[m_magicNumber.Length];
                        file.Read(buffer, 0, m_magicNumber.Length);
                        if (!CompareBuffers(buffer, m_magicNumber))
                        {
                            throw new ZipStreamInvalidException(fileName);
                        }
                        buffer = new byte[MD5_HASH_SIZE];
                        file.Read(buffer, 0, MD5_HASH_SIZE);

                        using (var cryptoAlgo = new MD5CryptoServiceProvider())
                        {
                            file.Seek(m_magicNumber.Length + MD5_HASH_SIZE, SeekOrigin.Begin);
                            byte[] hash = cryptoAlgo.ComputeHash(file);
                            if (CompareBuffers(hash, buffer) == false)
                            {
                                throw new ZipStreamCorruptException(fileName);
                            }
                        }
                    }
                    volumeCount++;
                    fileName = GetVolumeFileName(volumeCount);
                }
            }
            catch (ZipStreamInvalidException)
            {
                throw;
            }
            catch (ZipStreamCorruptException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ZipStreamCorruptException(m_fileName, ex);
            }
        }

        /// <summary>
        /// Opens the Next volume after checking their consistance. If the file for next volume to be opened is not
        /// present then it returns false. Please Note that the function of
        /// opening and creating the first volume is also done by this method
        /// </summary>
        /// <returns>boolean value pecifying whether the next file could be opened</returns>
        private bool OpenNextVolume()
        {
            CloseCurrentFile();
            m_volumeCount++;
            string fileName = GetVolumeFileName(m_volumeCount);
            if (m_fileAccess == FileAccess.Read)
            {
                if (File.Exists(fileName) == false)
                {
                    return false;    
                }
                
                m_fileStream = new FileStream(fileName, m_fileMode, m_fileAccess);
                if (m_fileStream.Length < (m_magicNumber.Length + MD5_HASH_SIZE))
                {
                    throw new ZipStreamInvalidException(m_fileStream.Name);
                }

                byte[] buffer = new byte[m_magicNumber.Length];
                m_fileStream.Read(buffer, 0, m_magicNumber.Length);
                if (!CompareBuffers(buffer, m_magicNumber))
                {
                    throw new ZipStreamInvalidException(m_fileStream.Name);
                }
                buffer = new byte[MD5_HASH_SIZE];
                m_fileStream.Read(buffer, 0, MD5_HASH_SIZE);
                if (m_volumeCount == 0)
                {
                    //Shift the volume pointer to past the md5 hash and the file version and device number
                    m_fileStream.Seek((m_magicNumber.Length + MD5_HASH_SIZE + FILE_VER_SIZE + DEVICE_NUM_SIZE), SeekOrigin.Begin);
                }
            }
            else if (m_fileAccess == FileAccess.Write)
            {
                if (m_fileMode == FileMode.Create || m_fileMode == FileMode.Append)
                {
                    m_fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                    m_fileStream.Write(m_magicNumber, 0, m_magicNumber.Length);
                    m_fileStream.Write(new byte[MD5_HASH_SIZE], 0, MD5_HASH_SIZE);
                }
                else
                {
                    return false;    
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the first file to which data could further be appended.
        /// </summary>
        private void OpenFirstFileToAppend()
        {
            int volumeCount = -1;
            string fileName = GetVolumeFileName(volumeCount + 1);
            while (File.Exists(fileName))
            {
                volumeCount++;
                fileName = GetVolumeFileName(volumeCount + 1);
            }
            
            if (volumeCount == -1)
            {
                m_volumeCount = 0;
                var name = GetVolumeFileName(m_volumeCount);
                //since the file is to be appended ir needs o be opnend in read as well as write mode
                //wherein opening file in Java style (rw) is not supported in .net frameworks 2.0 and 3.0
                m_fileStream = new FileStream(name, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                m_fileStream.Write(m_magicNumber, 0, m_magicNumber.Length);
                m_fileStream.Write(new byte[MD5_HASH_SIZE], 0, MD5_HASH_SIZE);
                m_fileStream.Write(new byte[FILE_VER_SIZE], 0, FILE_VER_SIZE);
                m_fileStream.Write(new byte[DEVICE_NUM_SIZE], 0, DEVICE_NUM_SIZE);
            }
            else
            {
                m_volumeCount = volumeCount;
                var name = GetVolumeFileName(m_volumeCount);
                //since the file is to be appended ir needs o be opnend in read as well as write mode
                //wherein opening file in Java style (rw) is not supported in .net frameworks 2.0 and 3.0                
                m_fileStream = new FileStream(name, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                m_fileStream.Seek(0, SeekOrigin.End);
            }
        }


        /// <summary>
        /// Closes the Current File. In case of write mode also computes md5 and writes 
        /// it into the current volume underwork
        /// </summary>
        private void CloseCurrentFile()
        {
            if (m_fileAccess == FileAccess.Read)
            {
                if (m_fileStream != null)
                {
                    m_fileStream.Close();
                    m_fileStream = null;    
                }
            }
            if (m_fileAccess == FileAccess.Write)
            {
                //close md5 
                if (m_fileStream != null)
                {
                    using (var cryptoAlgo = new MD5CryptoServiceProvider())
                    {
                        string streamName = m_fileStream.Name;
                        m_fileStream.Close();

                        m_fileStream = new FileStream(streamName, FileMode.Open, FileAccess.ReadWrite);
                        //Set the cursor at position after md5 bytes
                        m_fileStream.Seek(m_magicNumber.Length + MD5_HASH_SIZE, SeekOrigin.Begin);
                        byte[] hash = cryptoAlgo.ComputeHash(m_fileStream);
                        //Set the cursor at the begining of file after magic number
                        m_fileStream.Seek(m_magicNumber.Length, SeekOrigin.Begin);
                        m_fileStream.Write(hash, 0, MD5_HASH_SIZE);
                        m_fileStream.Close();
                        m_fileStream = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the VolumeFileName with the volume count to append the number at the end of base file name
        /// </summary>
        /// <param name="volumeCount">Volume Number for which name is to be returned</param>
        /// <returns>Volume file name including the volume extension</returns>
        private string GetVolumeFileName(int volumeCount)
        {
            string volumeName;
            if (volumeCount == 0)
            {
                volumeName = m_fileName;
            }
            else
            {
                string fullPath = Path.GetDirectoryName(m_fileName); 
                string baseName = Path.GetFileNameWithoutExtension(m_fileName);
                volumeName = Path.Combine(fullPath,string.Format(CultureInfo.InvariantCulture, "{0}.{1,3:000}", baseName, 
                                                             volumeCount));
            }
            return volumeName;
        }
    }
}
