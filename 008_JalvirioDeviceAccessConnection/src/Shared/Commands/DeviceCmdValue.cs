namespace Jalvirio.DeviceAccess.Connection.Shared.Commands
{
    using System;
    using Jalvirio.Shared.Logging;

    /// <summary>
    /// Represents the result from a device command which
    /// was run by <see cref="DeviceCmdBase">
    /// </see>
    /// </summary>
    public class DeviceCmdValue : ICloneable
    {
        private EventLogger logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCmdValue"/> class.
        /// </summary>
        /// <param name="result">The result to store.</param>
        public DeviceCmdValue(string result)
        {
            Result = result;
            IsValid = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCmdValue"/> class.
        /// </summary>
        /// <param name="orig">The original, to initialize a new instance from.</param>
        protected DeviceCmdValue(DeviceCmdValue orig)
        {
            Result = orig.Result;
            IsValid = orig.IsValid;
        }

        /// <summary>
        /// Gets the logger.
        /// </summary>
        protected EventLogger Logger
        {
            get { return logger ?? (logger = EventLogger.Instance); }
        }

        /// <summary>
        /// Gets the Result
        /// </summary>
        protected string Result { get; set; }

        /// <summary>
        /// Gets a value indicating whether IsValid.
        /// </summary>
        public bool IsValid { get; protected set; }

        /// <summary>
        /// Casts the result of this command to an enumerable collection, containing
        /// entries of type T.
        /// Every entry is extracted from the Result field by the protocol instance.
        /// </summary>
        protected virtual T Value<T>(Type entryType)
        {
            if (Result != null && typeof(T) == typeof(string))
            {
                return (T)(object)Result;
            }

            return default(T);
        }

        protected virtual T Value<T>(char splitter)
        {
            if (Result != null && typeof(T) == typeof(string))
            {
                return (T)(object)Result;
            }

            return default(T);
        }

        /// <summary>
        /// Creates a DeviceCmdValue cloned from the original.
        /// </summary>
        /// 
        /// <returns>
        /// A DeviceCmdValue instance cloned from the original.
        /// </returns>
        public virtual object Clone()
        {
            return new DeviceCmdValue(this);
        }

        /// <summary>
        /// Returns a description.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "Result: {0}",
                Result);
        }
    }
}
