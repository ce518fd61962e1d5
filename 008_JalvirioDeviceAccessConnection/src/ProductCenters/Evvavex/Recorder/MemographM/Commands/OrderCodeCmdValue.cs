/*
 * Parses the reply to the order code request into a validity flag and the OrderCode string. The
 * constructor passes the raw reply to the base class. Initialize then reads it as a list of
 * strings keyed by OrderCodeCmdDataKeys and walks that list by position. Clone copies the parsed
 * code through the private copy constructor, so the reply is not parsed again.
 */
using System.Collections.Generic;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Commands
{
    /// <summary>
    /// Result of the <see href="OrderCodeCmd">Order code command.</see>
    /// </summary>
    internal class OrderCodeCmdValue : RecorderCmdValue
    {
        #region constructors
        /// <summary>
        /// Create a new OrderCodeCmdValue instance
        /// </summary>
        /// <param name="result">Result</param>
        public OrderCodeCmdValue(string result)
            : base(result)
        {
            this.Initialize();
        }

        /// <summary>
        /// Called only by Clone; it passes orig to the base copy constructor and then copies
        /// OrderCode.
        /// </summary>
        private OrderCodeCmdValue(OrderCodeCmdValue orig)
            : base(orig)
        {
            this.OrderCode = orig.OrderCode;
        }
        #endregion

        #region local methods

        /// <summary>
        /// Initialize the instance
        /// </summary>
        private void Initialize()
        {
            // Each entry's meaning comes from its index, which is compared with the numeric values
            // of OrderCodeCmdDataKeys. An index that matches no key is logged and marks the value
            // invalid.
            List<string> infos = this.Value<List<string>>(typeof(OrderCodeCmdDataKeys));
            for (int i = 0; i < infos.Count; i++)
            {
                switch (i)
                {
                    case (int)OrderCodeCmdDataKeys.ReturnCode:
                        // Any return code above zero marks the value invalid. A non-numeric entry
                        // makes int.Parse throw, and that exception leaves the constructor because
                        // nothing here catches it.
                        if (int.Parse(infos[i]) > 0)
                        {
                            this.Logger.Error("OrderCodeCmdValue.Initialize Unknown Value == 0.");
                            IsValid = false;
                        }
                        break;
                    case (int)OrderCodeCmdDataKeys.OrderCode:
                        OrderCode = infos[i];
                        break;

                    default:
                        this.Logger.Error("OrderCodeCmdValue.Initialize Unknown DbCmdDataKey.");
                        IsValid = false;
                        break;
                }
            }
        }
        #endregion

        #region interface

        public string OrderCode
        { 
            get; 
            private set; 
        }

        #endregion

        public override object Clone()
        {
            return new OrderCodeCmdValue(this);
        }
    }
}
