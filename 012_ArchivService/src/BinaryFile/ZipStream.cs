using System;
using System.IO;
using System.IO.Compression;

namespace Jalvirio.Fdm.Common.ArchivService.BinaryFile
{
    /// <summary>
    /// Handles the Zipping Stream.
    /// </summary>
    /// <example>In case of reading read operation is performed first reading the compressed file in buffer then
    /// decompressing the same and filling the data in another memorystream .Now this data acts as the whole stream
    /// for our zipstream.
    /// For writing the operation is other way around here the data is written to memory stream until it reaches more 
    /// than 10Mb size on which the data is compressed in a streamed manner into archive file.For each write operation
    /// the compressed data is preceded by 4 bytes containing the compressed data size written during specific operation
    /// </example>
    internal class ZipStream:Stream
    {
        /// <summary>
        /// The default buffer size
        /// </summary>
        private const int DEFAULT_BUFFER_SZIE = 10485760;

        /// <summary>
        /// Custom Buffer size used to write data in 10Mbs and  read data in blocks of 10Mbs to avoid fragmentation of
        /// memory by large object heap
        /// </summary>
        private const int BUFFER_SIZE = 10485760;

        /// <summary>
        /// Handle to the FileStream which handles stream operations for spanning volumes resulting in split files 
        /// </summary>
        private SplitFileStream m_fileStream;

        /// <summary>
        /// Volume Size to be split into, specified explicitly for input and calculated implicitly by using
        /// <see cref="ZipStreamVolumeSize"/>
        /// </summary>
        private long m_volumeSize;
        /// <summary>
        /// Memory Stream for caching data after user stream operations
        /// </summary>
        private MemoryStream m_buffer;
        /// <summary>
        /// Gets the state in which we have Opened the Stream(Read Only, Write Only, Write Append)
        /// </summary>
        public ZipStreamMode Mode { get; private set; }

        /// <summary>
        /// Returns the fully qualified name of the Archived file
        /// </summary>
        public string ZipFileName { get; private set; }

        /// <summary>
        /// Initializes a new instance of ZipStream class
        /// </summary>
        /// <param name="zipFileName">Path for the archive file to be created</param>
        /// <param name="mode">Mode in which arrchive file must be created possible
        /// values(ReadOnly, Write Only and Write Append)</param>
        public ZipStream(string zipFileName, ZipStreamMode mode) : this(zipFileName, mode, ZipStreamVolumeSize.Unlimited)
        {
            
        }
        /// <summary>
        /// Initializes a new instance of ZipStream class
        /// </summary>
        /// <param name="zipFileName">Path for the archive file to be created</param>
        /// <param name="mode">Mode in which archive file should be opened(ReadOnly, Write Only and Write Append)</param>
        /// <param name="volumeSize">Size of each file volume. If this parameter is specified and the total
        /// size of archived data is greater than this size, the file is split up into several files of size
        /// not greater than specified. When zipped file is to be opened in read mode parameter volumeSize is
        /// not evaluated and so it can be ommitted in this state</param>
        public ZipStream(string zipFileName, ZipStreamMode mode, ZipStreamVolumeSize volumeSize)
        {
            if (mode == ZipStreamMode.ReadOnly)
            {
                if (File.Exists(zipFileName) == false)
                {
                    throw new ArgumentException(Resources.ArchiveService.Resources.Str_ZipStream_ReadOnlyModeFileMustExist, @"zipFileName");
                }
            }
            if (mode == ZipStreamMode.WriteOnly)
            {
                if (Directory.Exists(Path.GetDirectoryName(zipFileName)) == false)
                {
                    throw new ArgumentException(Resources.ArchiveService.Resources.Str_ZipStream_WriteOnlyModeDirMustExist, @"zipFileName");
                }
            }
            if (mode == ZipStreamMode.WriteOnlyOverwrite)
            {
                throw new ArgumentException(Resources.ArchiveService.Resources.Str_ZipStream_UnsupportedMode, @"mode");
            }
            ZipFileName = zipFileName;
            Mode = mode;
            if (Mode == ZipStreamMode.ReadOnly)
            {
                OpenRead();
            }
            else if (Mode == ZipStreamMode.WriteOnly)
            {
                OpenWrite(volumeSize);
            }
            else if (Mode == ZipStreamMode.WriteOnlyAppend)
            {
                OpenWriteAppend(volumeSize);
            }
            else
            {
                throw new ArgumentException(Resources.ArchiveService.Resources.Str_ZipStream_InvalidValue, @"mode");
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the Stream and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_buffer != null)
                {
                    if (CanWrite)
                    {
                        if (m_fileStream != null)
                        {
                            FlushBuffer();
                        }
                    }
                    m_buffer.Close();
                    m_buffer = null;
                }
                if (m_fileStream != null)
                {
                    m_fileStream.Close();
                    m_fileStream = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Opens the file in read mode
        /// </summary>
        private void OpenRead()
        {
            m_fileStream = new SplitFileStream(ZipFileName, FileMode.Open, FileAccess.Read);
            if (FillBuffer() == false)
            {
                throw new ZipStreamException(Resources.ArchiveService.Resources.Str_ZipStream_CouldNotRetrieveDataFromFile, ZipFileName);
            }
        }

        /// <summary>
        /// Opens the file in write mode.Please note that if the file already exists it is overwritten 
        /// </summary>
        /// <param name="volumeSize">Size of each volume into which the split happens</param>
        private void OpenWrite(ZipStreamVolumeSize volumeSize)
        {
            ApplyVolumeSize(volumeSize);
            m_fileStream = new SplitFileStream(ZipFileName, FileMode.Create, FileAccess.Write, m_volumeSize);
            m_buffer = new MemoryStream(DEFAULT_BUFFER_SZIE);
        }
        
        /// <summary>
        /// Implementes the magic numbers relating to the volume size
        /// </summary>
        /// <param name="volumeSize">A common specified volume size</param>
        private void ApplyVolumeSize(ZipStreamVolumeSize volumeSize)
        {
            switch (volumeSize)
            {
                case ZipStreamVolumeSize.Unlimited:
                    m_volumeSize = -1;
                    break;
                case ZipStreamVolumeSize.Split650MB:
                    m_volumeSize = 650*1024*1024;
                    break;
                case ZipStreamVolumeSize.Split4700MB:
                    m_volumeSize = 4700L*1024*1024;
                    break;
                case ZipStreamVolumeSize.Split5MB:
                    m_volumeSize = 5*1024*1024;
                    break;
            }
        }

        /// <summary>
        /// Opens file in write append mode
        /// </summary>
        /// <param name="volumeSize">Volume size with which file is to be written</param>
        private void OpenWriteAppend(ZipStreamVolumeSize volumeSize)
        {
            ApplyVolumeSize(volumeSize);
            m_fileStream = new SplitFileStream(ZipFileName, FileMode.Append, FileAccess.Write, m_volumeSize);
            m_buffer = new MemoryStream(DEFAULT_BUFFER_SZIE);   
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports reading.
        /// </summary>
        public override bool CanRead
        {
            get
            {
                if (Mode == ZipStreamMode.ReadOnly)
                {
                    return true;
                }
                return false;    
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
        /// Gets a value indicating whether the current stream supports writing.
        /// </summary>
        public override bool CanWrite
        {
            get
            {
                if (Mode == ZipStreamMode.WriteOnly ||
                    Mode == ZipStreamMode.WriteOnlyAppend)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Clears buffers for this stream and causes any buffered data to be written to the underlying device.
        /// </summary>
        public override void Flush()
        {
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
            if (Mode != ZipStreamMode.ReadOnly)
            {
                throw new NotImplementedException();
            }
            int totalBytesRead = 0;

            while (totalBytesRead < count)
            {
                long remainingBytesInBuffer = m_buffer.Length - m_buffer.Position;
                long bytesToReadFromBuffer = Math.Min(remainingBytesInBuffer, (count-totalBytesRead));

                totalBytesRead +=
                    m_buffer.Read(buffer, offset + totalBytesRead, (int)bytesToReadFromBuffer);
                if (totalBytesRead < count)
                {
                    bool result = FillBuffer();
                    //Return with the amount of data that could be filled into user buffer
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
            int totalBytesWritten = 0;
            while (totalBytesWritten < count)
            {
                long remainingSpaceOfBuffer = BUFFER_SIZE - m_buffer.Position;
                //Amount of data that can be written to the buffer is minimum of amount of data user passes
                //and the space left in buffer. Note that in case more data is passed amount of memory tha canbe written will
                //zero bytes and we will have to first flush it to the stream and then leave with the same.
                long dataToBeWritten = Math.Min(remainingSpaceOfBuffer, (count-totalBytesWritten));
                if (dataToBeWritten > 0)
                {
                    m_buffer.Write(buffer, offset + totalBytesWritten, (int)dataToBeWritten);    
                }
                totalBytesWritten += (int)dataToBeWritten;
                if (totalBytesWritten < count)
                {
                  //Flush the buffer as the left data needs to fit in buffer and it cannot fit
                  FlushBuffer();  
                }
            }
        }

        /// <summary>
        /// Writes the file version in the archive file which is common to all split volumes
        /// </summary>
        /// <param name="fileVersion"></param>
        public void WriteFileVersion(int fileVersion)
        {
            m_fileStream.WriteFileVersion(fileVersion);
        }

        /// <summary>
        /// Writes the device id of the device to the first volume.
        /// Note that it must be called before all other data is written
        /// </summary>
        /// <param name="deviceNumber">Device number</param>
        public void WriteDeviceNumber(int deviceNumber)
        {
            if (Mode == ZipStreamMode.WriteOnlyAppend)
            {
                deviceNumber += m_fileStream.DeviceNumber;   
            }
            m_fileStream.WriteDeviceNumber(deviceNumber);
        }

        /// <summary>
        /// Reads File Version number from the Archive file
        /// </summary>
        /// <returns>File Version number from archive file</returns>
        public int ReadFileVersion()
        {
            return m_fileStream.FileVersion;
        }

        /// <summary>
        /// Reads Device number that is stored in archive file
        /// </summary>
        /// <returns>Device number</returns>
        public int ReadDeviceNumber()
        {
            return m_fileStream.DeviceNumber;
        }

        /// <summary>
        /// Writes Memory Stream after compression and writes the same to archive
        /// </summary>
        private void FlushBuffer()
        {
            using (var tmpMemotyStream = new MemoryStream(BUFFER_SIZE))
            {
                var gzipStream = new GZipStream(tmpMemotyStream, CompressionMode.Compress, true);
                gzipStream.Write(m_buffer.GetBuffer(), 0, (int)m_buffer.Length);
                gzipStream.Close();
                m_buffer.SetLength(0);
                int size = (int)tmpMemotyStream.Length;
                var sizeByte = BitConverter.GetBytes(size);
                m_fileStream.Write(sizeByte, 0, sizeByte.Length);
                tmpMemotyStream.WriteTo(m_fileStream);
            }
        }

        /// <summary>
        /// Populates the buffer by reading 10Mbs from the Filestream and uncompressing it and storing the same to memory stream
        /// Each block of compressed data is preceded by 4 bytes holding its size so reading is like
        /// first reading 4 bytes from the file and then reading the data accordin to the size
        /// </summary>
        /// <returns>false if the volume is completed else true</returns>
        private bool FillBuffer()
        {
            if (m_buffer == null)
            {
                m_buffer = new MemoryStream(BUFFER_SIZE);    
            }
            m_buffer.SetLength(0);
            byte[] sizeByte = new byte[4];
            int bytesRead = m_fileStream.Read(sizeByte, 0, sizeByte.Length);
            if (bytesRead < sizeByte.Length)
            {
                //Could not read complete 4 bytes...file is corrupt
                return false;
            }
            int size = BitConverter.ToInt32(sizeByte, 0);
            if (size < 0)
            {
                throw new ZipStreamCorruptException(ZipFileName);
            }
            
            using (var tmpMemoryStream = new MemoryStream())
            {
                //Read the compressed block in chunks so that only data actually present in the file is held in memory
                byte[] chunk = new byte[65536];
                int remaining = size;
                while (remaining > 0)
                {
                    bytesRead = m_fileStream.Read(chunk, 0, Math.Min(chunk.Length, remaining));
                    if (bytesRead <= 0)
                    {
                        return false;
                    }
                    tmpMemoryStream.Write(chunk, 0, bytesRead);
                    remaining -= bytesRead;
                }
                tmpMemoryStream.Seek(0, SeekOrigin.Begin);

                using (var gzipStream = new GZipStream(tmpMemoryStream, CompressionMode.Decompress, true))
                {

                    byte[] uncompressedContents = new byte[4096];
                    int returnedBytes;
                    do
                    {
                        try
                        {
                            returnedBytes = gzipStream.Read(uncompressedContents, 0, uncompressedContents.Length);
                        }
                        catch (InvalidDataException ex)
                        {
                            throw new ZipStreamCorruptException(ZipFileName, ex);
                        }
                        if (returnedBytes > 0)
                        {
                            //Each block is written from a buffer of at most BUFFER_SIZE bytes
                            if (m_buffer.Length + returnedBytes > BUFFER_SIZE)
                            {
                                throw new ZipStreamCorruptException(ZipFileName);
                            }
                            m_buffer.Write(uncompressedContents, 0, returnedBytes);
                        }
                    } while (returnedBytes > 0);
                }
            }
            //Reset the memory stream current pointer to zero as we need to read the same from 
            // this current point
            m_buffer.Seek(0, SeekOrigin.Begin);
            return true;
        }
    }
}
