using System.Text;

using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
	/// <summary>
	/// ET result parameter
	/// </summary>
	internal sealed class ETResultParam : ParamBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="comm">comm</param>
		/// <param name="sessionId">sessionId</param>
		public ETResultParam(CDICommunicationBase comm, byte sessionId) : base(comm)
		{
			SessionId = sessionId;
		}

		/// <summary>
		/// SessionId
		/// </summary>
		byte SessionId { get; set; }

		/// <summary>
		/// Info
		/// </summary>
		protected override CDIParameterInfo Info
			=> new CDIParameterInfo
			   {
				   ArrayId = 0,
				   BlockId = 0x62,
				   Instance = 0,
				   ParamId = 0x03EC
			   };

		protected override System.Type ResultType => typeof(ETResultParamValue);
	}

    /// <summary>
    /// ET result
    /// </summary>
    internal sealed class ETResultParamValue : ParamValueBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="result">Result</param>
        public ETResultParamValue(byte[] result)
            : base(result)
        {
            Initialize();
        }

        private ETResultParamValue(ETResultParamValue orig) : base(orig)
        {
            StringValue = orig.StringValue;
        }

        /// <summary>
        /// Parse result to known properties
        /// </summary>
        private void Initialize()
        {
            try
            {
                if (Result == null)
                {
                    Logger.Error("ETResultParamValue.Initialize Unknown Value.");
                    return;
                }

				StringValue = Encoding.ASCII.GetString(Result);

                IsValid = true;
            }
            catch (System.Exception e)
            {
                IsValid = false;
                Logger.Error("ETResultParamValue Error. Message: ", e.Message);
            }
        }

        /// <summary>
        /// Result as string
        /// </summary>
        public string StringValue { get; private set; }

        /// <summary>
        /// Creates a new Object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            return new ETResultParamValue(this);
        }
    }
}
