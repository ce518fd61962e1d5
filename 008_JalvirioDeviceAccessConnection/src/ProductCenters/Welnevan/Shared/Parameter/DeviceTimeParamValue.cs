using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Parameter
{
    /// <summary>
    /// Class representing the actual time and daylight saving time of the device.
    /// </summary>
    internal sealed class DeviceTimeParamValue : LiquiSeries_ParamValueBase
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new DeviceTimeParamValue instance.
        /// </summary>
        /// <param name="result">Result byte data.</param>
        public DeviceTimeParamValue(byte[] result)
            : base(result)
        {
            Initialize();
        }
        #endregion Public Constructors

        #region Private Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceTimeParamValue"/> class.
        /// </summary>
        /// <param name="orig">The orig.</param>
        private DeviceTimeParamValue(DeviceTimeParamValue orig)
            : base(orig)
        {
            this.DeviceTime = orig.DeviceTime;
            this.DSTActive = orig.DSTActive;
        }

        #endregion Private Constructors

        #region Private Methods

        /// <summary>
        /// Initializes by converting the byte result to DeviceTimeParamValue attributes.
        /// </summary>
        private void Initialize()
        {
            try
            {
                if (this.Result == null)
                {
                    this.Logger.Error("DeviceTimeParamValue.Initialize Unknown Value.");
                    return;
                }

                this.IsValid = true;

                this.DSTActive = BitConverter.ToBoolean(Result, 0);

                this.DeviceTime = new DateTime(1970, 1, 1).AddSeconds(BitConverter.ToUInt32(Result, 1));
            }
            catch (Exception e)
            {
                this.IsValid = false;
                this.Logger.Error("DateTimeParamValue Error. Message: ", e.Message);
                throw; // Reraise
            }
        }

        #endregion Private Methods

        #region Public Properties

        /// <summary>
        /// Gets the device time.
        /// </summary>
        public DateTime DeviceTime { get; private set; }

        /// <summary>
        /// Determines if DST is active at device.
        /// </summary>
        public bool DSTActive { get; private set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Die Kopie vom angegebenen Parameter.
        /// </summary>
        /// <returns>Esact - Kopie.</returns>
        public override object Clone()
        {
            return new DeviceTimeParamValue(this);
        }

        #endregion Public Methods
    }
}
