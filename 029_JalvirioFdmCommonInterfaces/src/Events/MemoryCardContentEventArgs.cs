using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Memory;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// Contains the Information about the content of the memory
    /// and a Error code and message if status is not complete
    /// </summary>
    public class MemoryCardContentEventArgs: EventArgs
    {
        private readonly List<MemoryCardFolder> _folders = new List<MemoryCardFolder>();

        /// <summary>
        /// Gets or sets the error text.
        /// </summary>
        /// <value>The error text.</value>
        public string ErrorText { get; set; }

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        /// <value>The error code.</value>
        public MemoryCardReadErrorCode ErrorCode { get; set; }

        public void AddFolder(MemoryCardFolder folder)
        {
            _folders.Add(folder);
        }

        public IList<MemoryCardFolder> Folders => _folders;
    }

    public class MemoryCardFolder
    {
        private readonly List<MemoryCardFile> _files = new List<MemoryCardFile>();

        public string FolderName { get; set; }
        public IList<MemoryCardFile> Files => _files;

        public void AddFiles(IEnumerable<MemoryCardFile> files)
        {
            _files.AddRange(files);
        }
    }

    public class MemoryCardFile
    {
        public MemoryCardFile(string folder, RecorderFileInfo recorderFileInfo)
        {
            Folder = folder;
            RecorderFileInfo = recorderFileInfo;
        }

        public DateTime FileTime => RecorderFileInfo.FileTime;
        public long FileSize => RecorderFileInfo.FileSize;
        public string FileId => RecorderFileInfo.FileId;
        public string FileName => RecorderFileInfo.FileName;

        public string Folder { get; private set; }
        public RecorderFileInfo RecorderFileInfo { get; private set; }
    }
}
