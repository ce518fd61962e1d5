namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    using System;
    using System.Collections.Generic;
    using Jalvirio.DeviceAccess.Connection.Shared.Commands;
    using Jalvirio.DeviceAccess.Communication.PCW.Shared;

    /// <summary>
    /// Specialized <see cref="DeviceBinaryCmdValue"/> which represents
    /// a binary result of a command to the recorder product center.
    /// </summary>
    internal abstract class RecorderBinaryCmdValue : DeviceBinaryCmdValue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecorderBinaryCmdValue"/> class.
        /// </summary>
        /// <param name="result">The bytes to store.</param>
        protected RecorderBinaryCmdValue(byte[] result)
            : base(result)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecorderBinaryCmdValue"/> class.
        /// </summary>
        /// <param name="orig">The original, to initialize a new instance from.</param>
        protected RecorderBinaryCmdValue(RecorderBinaryCmdValue orig)
            : base(orig)
        {
        }

        protected override T Value<T>(Type entryType)
        {
            if (Result != null && typeof(T) == typeof(List<byte[]>) && entryType != null)
            {
                return (T)(object)PCWProtocolAdapter.Instance.Split(Result, entryType);
            }

            return default(T);
        }

        protected override T Value<T>(char splitter)
        {
            if (Result != null && typeof(T) == typeof(List<byte[]>))
            {
                return (T)(object)PCWProtocolAdapter.Instance.Split(Result, (byte)splitter);
            }

            return default(T);
        }
    }
}
