namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    using System;
    using System.Collections.Generic;
    using Jalvirio.DeviceAccess.Connection.Shared.Commands;
    using Jalvirio.DeviceAccess.Communication.PCW.Shared;

    /// <summary>
    /// Specialized <see cref="DeviceCmdValue"/> which represents
    /// a result of a command to the recorder product center.
    /// </summary>
    public abstract class RecorderCmdValue : DeviceCmdValue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecorderCmdValue"/> class.
        /// </summary>
        /// <param name="result">The result to store.</param>
        protected RecorderCmdValue(string result)
            : base(result)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecorderCmdValue"/> class.
        /// </summary>
        /// <param name="orig">The original, to initialize a new instance from.</param>
        protected RecorderCmdValue(RecorderCmdValue orig)
            : base(orig)
        {
        }

        protected override T Value<T>(Type entryType)
        {
            if (Result != null && typeof(T) == typeof(string))
            {
                return (T)(object)Result;
            }
            else if (Result != null && typeof(T) == typeof(List<string>) && entryType != null)
            {
                return (T)(object)PCWProtocolAdapter.Instance.Split(Result, entryType);
            }

            return default(T);
        }

        protected override T Value<T>(char splitter)
        {
            if (Result != null && typeof(T) == typeof(string))
            {
                return (T)(object)Result;
            }
            else if (Result != null && typeof(T) == typeof(List<string>))
            {
                return (T)(object)PCWProtocolAdapter.Instance.Split(Result, splitter);
            }

            return default(T);
        }
    }
}
