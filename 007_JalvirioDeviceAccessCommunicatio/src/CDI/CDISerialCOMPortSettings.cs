using System;


namespace Jalvirio.DeviceAccess.Communication.CDI
{
    public sealed class CDISerialCOMPortSettings
    {
        #region Public Members
        public CDISerialCOMPortSettings(CDIState state, Int32 baudrate, Int32 timeout, Int32 retryCount, Boolean isLogEnabled, Boolean dtr, Boolean rts)
        {
            this.State = state;
            this.Baudrate = baudrate;
            this.Timeout = timeout;
            this.RetryCount = retryCount;
            this.IsLogEnabled = isLogEnabled;
            this.Dtr = dtr;
            this.Rts = rts;
        }

        /// <summary>
        /// Gets the state of CDI Engine.
        /// </summary>
        public CDIState State { get; private set; }
        /// <summary>
        /// Gets or sets baudrate.
        /// </summary>
        public Int32 Baudrate { get; set; }
        /// <summary>
        /// Gets or sets connection timeout.
        /// </summary>
        public Int32 Timeout { get; set; }
        /// <summary>
        /// Gets or sets retransmissions.
        /// </summary>
        public Int32 RetryCount { get; set; }
        /// <summary>
        /// Gets or sets whether logging is enabled.
        /// </summary>
        public Boolean IsLogEnabled { get; set; }
        /// <summary>
        /// Gets or sets whether DTR is set.
        /// </summary>
        public Boolean Dtr { get; set; }
        /// <summary>
        /// Gets or sets whether RTS is set.
        /// </summary>
        public Boolean Rts { get; set; }
        #endregion
    }
}
