using System;
using System.Collections.Generic;
using System.Text;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Commands
{
    /// <summary>
    /// The find command starts a file with the specified buffer and number.
    /// 1) If no number is specified, the last file will be searched (find last file)
    /// 2) If a number is specified, the file with this number will be found (find specific file)
    /// 3) If there is no buffer and no number specified: The find command returns int total of files (DataManager version,)
    /// 4) If the number is 0, the last file is searched (find last file)
    /// </summary>
    internal class FindCmd : CmdBase
    {
        #region Fields (1) 

        private bool hasMoreData = true;

        #endregion Fields 

        #region Constructors (2) 

        public FindCmd(int sessionId, CDICommunicationBase communication)                
            : this(sessionId, -1, communication)
        {
        }

        public FindCmd(int sessionId, int blockNumber, CDICommunicationBase communication)
            : base(communication)
        {
            if (sessionId < 0)
            {
                throw new ArgumentException("FindCmd Invalid Argument");
            }

            SessionId = sessionId;
            BlockNumber = blockNumber;
        }

        #endregion Constructors 

        #region Properties (6) 

        private int SessionId { get; set; }

        public bool HasMore
        {
            get
            {
                return TotalAmount > 0 && hasMoreData;
            }
        }

        public int BlockNumber { get; set; }

        public DataManagerBufferKeys BufferKey { get; set; }

        public override bool IsValid
        {
            get
            {
                return base.IsValid && ByteStream.Length > 0;
            }
        }

        public long TotalAmount
        {
            get
            {                
                return IsValid ? System.Convert.ToInt32(System.Text.Encoding.ASCII.GetString(ByteStream)) : -1;                
            }
        }

        #endregion Properties 

        #region Implementation (1) 

        public override bool Execute()
        {
            try
            {
                if (BufferKey == DataManagerBufferKeys.None)
                {
                    throw new ArgumentException("Set BufferKey First");
                }

                List<byte> byteList = new List<byte>();
                byteList.AddRange(Encoding.ASCII.GetBytes("FIND;"));
                byteList.AddRange(Encoding.ASCII.GetBytes(Convert.ToString(SessionId)));
                byteList.AddRange(Encoding.ASCII.GetBytes(";"));
                byteList.AddRange(Encoding.ASCII.GetBytes(Convert.ToString(((byte)BufferKey))));
                byteList.AddRange(Encoding.ASCII.GetBytes(";"));

                if (BlockNumber >= 0)
                {
                    byteList.AddRange(Encoding.ASCII.GetBytes(Convert.ToString(BlockNumber)));
                }
     
                Communication.Write(Info, byteList.ToArray());

                return base.Execute();
            }
            catch (DeviceCommunicationException ex)
            {
                if (ex.DeviceError == 516)
                {
                    hasMoreData = false;

                    return true;
                }

                Logger.Error("FindCmd DeviceCommunicationException. Message: " + ex);
                throw new DeviceClientException(ex);
            }
        }

        #endregion Implementation 
    } // FindCmd
}
