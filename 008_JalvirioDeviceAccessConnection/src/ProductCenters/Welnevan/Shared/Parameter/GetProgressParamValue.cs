using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Parameter
{
   internal sealed class GetProgressParamValue : LiquiSeries_ParamValueBase
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new GetProgressParamValue instance.
        /// </summary>
        /// <param name="result">Result byte data.</param>
        public GetProgressParamValue(byte[] result)
            : base(result)
        {
            Initialize();
        }
        #endregion Public Constructors

        #region Private Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GetProgressParamValue"/> class.
        /// </summary>
        /// <param name="orig">The orig.</param>
        private GetProgressParamValue(GetProgressParamValue orig)
            : base(orig)
        {
            progress = orig.progress;
        }

        #endregion Private Constructors

        #region Private Methods

        /// <summary>
        /// Initializes by converting the byte result to GetProgresParamValue attributes.
        /// </summary>
        private void Initialize()
        {
            try
            {
                if (this.Result == null)
                {
                    this.Logger.Error("GetProgressParamValue.Initialize Unknown Value.");
                    return;
                }

                this.IsValid = true;

                progress = (byte)Result[0];
            }
            catch (Exception e)
            {
                this.IsValid = false;
                this.Logger.Error("GetProgressParamValue Error. Message: ", e.Message);
                throw; // Reraise
            }
        }

        #endregion Private Methods

        #region Public Properties

        /// <summary>
        /// Gets the progress.
        /// </summary>
        public byte progress { get; private set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Die Kopie vom angegebenen Parameter.
        /// </summary>
        /// <returns>Esact - Kopie.</returns>
        public override object Clone()
        {
            return new GetProgressParamValue(this);
        }

        #endregion Public Methods
    }
}
