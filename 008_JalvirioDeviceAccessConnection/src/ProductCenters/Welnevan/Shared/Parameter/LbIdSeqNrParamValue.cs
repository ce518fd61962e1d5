using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Parameter
{
   internal sealed class LbIdSeqNrParamValue : LiquiSeries_ParamValueBase
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new LbIdSeqNrParamValue instance.
        /// </summary>
        /// <param name="result">Result byte data.</param>
        public LbIdSeqNrParamValue(byte[] result)
            : base(result)
        {
            Initialize();
        }
        #endregion Public Constructors

        #region Private Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LbIdSeqNrParamValue"/> class.
        /// </summary>
        /// <param name="orig">The orig.</param>
        private LbIdSeqNrParamValue(LbIdSeqNrParamValue orig)
            : base(orig)
        {
            lbId = orig.lbId;
            seqNr = orig.seqNr;
        }

        #endregion Private Constructors

        #region Private Methods

        /// <summary>
        /// Initializes by converting the byte result to LbIDSeqNrParamValue attributes.
        /// </summary>
        private void Initialize()
        {
            try
            {
                if (this.Result == null)
                {
                    this.Logger.Error("LbIdSeqNrParamValue.Initialize Unknown Value.");
                    return;
                }

                this.IsValid = true;

                lbId = (byte)Result[0];
                seqNr = BitConverter.ToUInt32(Result, 1);
            }
            catch (Exception e)
            {
                this.IsValid = false;
                this.Logger.Error("LbIdSeqNrParamValue Error. Message: ", e.Message);
                throw; // Reraise
            }
        }

        #endregion Private Methods

        #region Public Properties

        /// <summary>
        /// Gets the logbook id.
        /// </summary>
        public byte lbId { get; private set; }

        /// <summary>
        /// Gets the sequence number.
        /// </summary>
        public uint seqNr { get; private set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Die Kopie vom angegebenen Parameter.
        /// </summary>
        /// <returns>Esact - Kopie.</returns>
        public override object Clone()
        {
            return new LbIdSeqNrParamValue(this);
        }

        #endregion Public Methods
    }
}
