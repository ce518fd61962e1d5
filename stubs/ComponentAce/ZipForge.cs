// Stand-in for ComponentAce ZipForge.NET (namespaces ComponentAce.Compression.Archiver and .ZipForge), used by
// 012's settings export/import and 021's support file. The zip work is handed on to System.IO.Compression.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace ComponentAce.Compression.Archiver
{
    public enum CompressionLevel { None, Fastest, Normal, Max }

    public class ArchiverOptions
    {
        /// <summary>Whether extracting to disk recreates the folders stored in the archive.</summary>
        public bool CreateDirs { get; set; } = true;
    }

    /// <summary>A file stored in the archive.</summary>
    public class ArchiveItem
    {
        internal ArchiveItem(string fullName)
        {
            FullName = fullName;
            FileName = fullName.Substring(fullName.LastIndexOfAny(new[] { '/', '\\' }) + 1);
        }

        /// <summary>The name without the folder it is stored in.</summary>
        public string FileName { get; }

        /// <summary>The name with the folder it is stored in.</summary>
        public string FullName { get; }
    }
}

namespace ComponentAce.Compression.ZipForge
{
    using ComponentAce.Compression.Archiver;

    /// <summary>A zip archive opened from the file named by FileName or from a stream.</summary>
    public class ZipForge : IDisposable, IEnumerable
    {
        private Stream fileStream;
        private ZipArchive archive;

        public string FileName { get; set; }
        public CompressionLevel CompressionLevel { get; set; } = CompressionLevel.Normal;
        public ArchiverOptions Options { get; } = new ArchiverOptions();

        /// <summary>The number of files in the archive.</summary>
        public int FileCount
        {
            get { return Items().Count(); }
        }

        /// <summary>Opens (FileMode.Open), creates (FileMode.Create) or opens for update the file named by FileName.</summary>
        public void OpenArchive(FileMode mode)
        {
            CloseArchive();
            if (string.IsNullOrEmpty(FileName)) throw new InvalidOperationException("FileName is not set.");
            var zipMode = mode == FileMode.Open ? ZipArchiveMode.Read
                        : mode == FileMode.Create || mode == FileMode.CreateNew ? ZipArchiveMode.Create
                        : ZipArchiveMode.Update;
            fileStream = new FileStream(FileName, mode, zipMode == ZipArchiveMode.Read ? FileAccess.Read : FileAccess.ReadWrite);
            try
            {
                archive = new ZipArchive(fileStream, zipMode, false);
            }
            catch
            {
                fileStream.Dispose();
                fileStream = null;
                throw;
            }
        }

        /// <summary>Opens the archive in stream (create: writes a new one into it); CloseArchive leaves the stream open.</summary>
        public void OpenArchive(Stream stream, bool create)
        {
            CloseArchive();
            archive = new ZipArchive(stream, create ? ZipArchiveMode.Create : ZipArchiveMode.Read, true);
        }

        public void AddFromStream(string fileName, Stream stream)
        {
            using (var target = Archive.CreateEntry(fileName, ToSystemLevel(CompressionLevel)).Open())
            {
                stream.CopyTo(target);
            }
        }

        public void AddFromString(string fileName, string text)
        {
            using (var source = new MemoryStream(new UTF8Encoding(false).GetBytes(text)))
            {
                AddFromStream(fileName, source);
            }
        }

        /// <summary>Writes the content of the stored file fullName into stream.</summary>
        public void ExtractToStream(string fullName, Stream stream)
        {
            var entry = Archive.Entries.FirstOrDefault(e => e.FullName == fullName);
            if (entry == null) throw new FileNotFoundException("The archive holds no file " + fullName + ".", fullName);
            using (var source = entry.Open())
            {
                source.CopyTo(stream);
            }
        }

        /// <summary>Ends a batch of changes; each change is written as it is made, so there is nothing left to do.</summary>
        public void EndUpdate()
        {
        }

        /// <summary>Writes the archive out and closes it (and the file it was opened from).</summary>
        public void CloseArchive()
        {
            if (archive != null)
            {
                archive.Dispose();
                archive = null;
            }
            if (fileStream != null)
            {
                fileStream.Dispose();
                fileStream = null;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return Items().ToList().GetEnumerator();
        }

        public void Dispose()
        {
            CloseArchive();
        }

        private ZipArchive Archive
        {
            get
            {
                if (archive == null) throw new InvalidOperationException("The archive is not open.");
                return archive;
            }
        }

        private IEnumerable<ArchiveItem> Items()
        {
            return Archive.Entries.Where(e => !e.FullName.EndsWith("/")).Select(e => new ArchiveItem(e.FullName));
        }

        private static System.IO.Compression.CompressionLevel ToSystemLevel(CompressionLevel level)
        {
            switch (level)
            {
                case CompressionLevel.None: return System.IO.Compression.CompressionLevel.NoCompression;
                case CompressionLevel.Fastest: return System.IO.Compression.CompressionLevel.Fastest;
                default: return System.IO.Compression.CompressionLevel.Optimal;
            }
        }
    }
}
