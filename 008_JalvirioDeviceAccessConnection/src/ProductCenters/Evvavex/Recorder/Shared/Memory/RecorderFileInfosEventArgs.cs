using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using System;
using System.Collections.Generic;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Memory
{
    /// <summary>
    /// Event arguments for return <see cref="RecorderFileInfo">RecorderFileInfo</see> instances.
    /// </summary>
    public class RecorderFileInfosEventArgs : EventArgs
    {
        #region constructors
        /// <summary>
        /// Create a new RecorderFileInfosEventArgs instance
        /// </summary>
        /// <param name="dirFileInfos">File dictionary</param>
        /// <param name="userEventId">User ID</param>
        public RecorderFileInfosEventArgs(Dictionary<string, List<RecorderFileInfo>> dirFileInfos, uint userEventId)
        {
            this.DirFileInfos = dirFileInfos;
            this.UserEventId = userEventId;
        }

        public RecorderFileInfosEventArgs(DeviceClientException ex, uint userEventId)
        {
            this.Error = ex;
            this.UserEventId = userEventId;
        }
        #endregion
        #region properties

        /// <summary>
        /// Gets the user id which started the opertaion. (Equivalent to event Id.)
        /// </summary>
        public uint UserEventId
        {
            get;
            private set;
        }

        /// <summary>
        /// Name of directroy for containing <see cref="DirFileInfos"/>.
        /// </summary>
        public String DirName
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the a dictionary of directory and lists of files.
        /// </summary>
        public Dictionary<String, List<RecorderFileInfo>> DirFileInfos
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the error occured while reading informations.
        /// </summary>
        public DeviceClientException Error
        {
            get;
            private set;
        }

        #endregion

    }
}
