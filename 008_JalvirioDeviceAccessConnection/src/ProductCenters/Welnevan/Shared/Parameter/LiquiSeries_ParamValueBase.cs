using System;
using System.Linq;
using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Parameter
{
    /// <summary>
    /// Base class for all parameter values.
    /// </summary>
    public class LiquiSeries_ParamValueBase : ICloneable
    {
        #region Private Fields

        private EventLogger logger;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new LiquiSeries_ParamValueBase.
        /// </summary>
        /// <param name="result">Result byte data.</param>
        public LiquiSeries_ParamValueBase(byte[] result)
        {
            Result = result;
        }

        #endregion Public Constructors

        #region Protected Constructors

        /// <summary>
        /// Initializes a new instance of the LiquiSeries_ParamValueBase class.
        /// </summary>
        /// <param name="orig">The orig.</param>
        protected LiquiSeries_ParamValueBase(LiquiSeries_ParamValueBase orig)
        {
            Result = orig.Result;
            IsValid = orig.IsValid;
        }

        #endregion Protected Constructors

        #region Protected Methods

        /// <summary>
        /// Value for entry type.
        /// </summary>
        /// <typeparam name="T">Value type.</typeparam>
        /// <param name="entryType">Type of the entry.</param>
        /// <returns>Value of type T.</returns>
        protected virtual T Value<T>(Type entryType)
        {
            if (Result != null && typeof(T) == typeof(String))
            {
                return (T)(object)(new string(Result.Select(b => (char)b).ToArray()));
            }

            return default(T);
        }

        /// <summary>
        /// Value for entry type splitted by splitter.
        /// </summary>
        /// <typeparam name="T">Value type.</typeparam>
        /// <param name="splitter">The splitter.</param>
        /// <returns>Value of type T.</returns>
        protected virtual T Value<T>(char splitter)
        {
            if (Result != null && typeof(T) == typeof(String))
            {
                return (T)(object)(new string(Result.Select(b => (char)b).ToArray()));
            }

            return default(T);
        }

        #endregion Protected Methods

        #region Protected Properties

        /// <summary>
        /// Gets the result of the parameter request.
        /// </summary>
        protected byte[] Result { get; set; }

        /// <summary>
        /// Gets the logger.
        /// </summary>
        protected EventLogger Logger
        {
            get
            {
                if (logger == null)
                {
                    logger = EventLogger.Instance;
                }

                return logger;
            }
        }

        #endregion Protected Properties

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether the value from the device is valid.
        /// </summary>
        public bool IsValid { get; protected set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Erzeugt eine Kopie vom angegebenen Parameter.
        /// </summary>
        /// <returns>Esact - Kopie.</returns>
        public virtual object Clone()
        {
            return new LiquiSeries_ParamValueBase(this);
        }

        /// <summary>
        /// Für das Debugging.
        /// </summary>
        /// <returns>Parametername und Wert.</returns>
        public override string ToString()
        {
            return string.Format("Result: {0}", Result);
        }

        #endregion Public Methods
    }
}
