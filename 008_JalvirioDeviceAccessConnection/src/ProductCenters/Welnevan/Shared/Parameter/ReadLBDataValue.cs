using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Parameter
{
   internal sealed class ReadLBDataValue : LiquiSeries_ParamValueBase
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new ReadLBDataValue instance.
        /// </summary>
        /// <param name="result">Result byte data.</param>
        public ReadLBDataValue(byte[] result)
            : base(result)
        {
            Initialize();
        }
        #endregion Public Constructors

        #region Private Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadLBDataValue"/> class.
        /// </summary>
        /// <param name="orig">The orig.</param>
        private ReadLBDataValue(ReadLBDataValue orig)
            : base(orig)
        {
            this.data = orig.data;
        }

        #endregion Private Constructors

        #region Private Methods

        /// <summary>
        /// Initializes by converting the byte result to ReadLBDataValue attributes.
        /// </summary>
        private void Initialize()
        {
            try
            {
                if (this.Result == null)
                {
                    this.Logger.Error("ReadLBDataValue.Initialize Unknown Value.");
                    return;
                }

                this.IsValid = true;

                  data = Result;
            }
            catch (Exception e)
            {
                this.IsValid = false;
                this.Logger.Error("ReadLBDataValue Error. Message: ", e.Message);
                throw; // Reraise
            }
        }

        #endregion Private Methods

        #region Public Properties

        /// <summary>
        /// Gets the logbook data.
        /// </summary>
        public byte[] data { get; private set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Die Kopie vom angegebenen Parameter.
        /// </summary>
        /// <returns>Esact - Kopie.</returns>
        public override object Clone()
        {
            return new ReadLBDataValue(this);
        }

        #endregion Public Methods
    }
}
