/*
 * Builds the BATCHCONFIG request for one numbered entry and parses the reply into typed fields.
 * BatchConfigCmd supplies the command text with Number appended and names BatchConfigCmdValue as
 * its result type. BatchConfigCmdValue passes the reply to its base constructor, then reads the
 * field list by position into Controlled, AutoNo, Required and Name.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Communication.PCW;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Commands
{
    internal sealed class BatchConfigCmd : RecorderCmdBase
    {
        public BatchConfigCmd(PCWCommunicationBase communication)
            : base(communication) { }

        protected override Type ResultType { get { return typeof(BatchConfigCmdValue); } }

        /// <summary>
        /// Number is appended as decimal text with no separator, so Number 3 yields "BATCHCONFIG3",
        /// and an unset Number yields "BATCHCONFIG0".
        /// </summary>
        protected override String Cmd { get { return "BATCHCONFIG" + Number; } }

        public Int32 Number { get; set; }
    }

    internal class BatchConfigCmdValue : RecorderCmdValue
    {
        public BatchConfigCmdValue(String result)
            : base(result)
        {
            Initialize();
        }

        private BatchConfigCmdValue(BatchConfigCmdValue orig)
            : base(orig)
        {
            Controlled = orig.Controlled;
            AutoNo = orig.AutoNo;
            Required = orig.Required;
            Name = orig.Name;
        }
        
        private void Initialize()
        {
            List<string> resultSet = Value<List<string>>(typeof(BatchConfigCmdDataKeys));

            // Positions are matched against the integer values of BatchConfigCmdDataKeys, so field
            // order in the reply decides which property is set; properties for fields absent from
            // the list stay 0 or null.
            for (int i = 0; i < resultSet.Count; i++)
            {
                switch (i)
                {
                    case (int)BatchConfigCmdDataKeys.ReturnCode:
                        // A positive return code marks the value invalid but the loop goes on
                        // parsing; non-numeric text throws from Int32.Parse.
                        if (Int32.Parse(resultSet[i]) > 0)
                        {
                            Logger.Error("BatchConfigCmdValue.Initialize Unknown Value == 0.");
                            IsValid = false;
                        }
                        break;

                    case (int)BatchConfigCmdDataKeys.Controlled:
                        // Byte.Parse limits these flags to 0–255, so "300" throws
                        // OverflowException even though the property is Int32.
                        Controlled = Byte.Parse(resultSet[i]);
                        break;

                    case (int)BatchConfigCmdDataKeys.AutoNo:
                        AutoNo = Int32.Parse(resultSet[i]);
                        break;

                    case (int)BatchConfigCmdDataKeys.Required:
                        Required = Byte.Parse(resultSet[i]);
                        break;

                    case (int)BatchConfigCmdDataKeys.Name:
                        Name = resultSet[i];
                        break;

                    // Any position past the known keys lands here and marks the value invalid.
                    default:
                        Logger.Error("BatchConfigCmdValue.Initialize Unknown DbCmdDataKey.");
                        IsValid = false;
                        break;
                }
            }
        }

        public Int32 Controlled { get; private set; }

        public Int32 AutoNo { get; private set; }

        public Int32 Required { get; private set; }

        public String Name { get; private set; }

        public override object Clone()
        {
            return new BatchConfigCmdValue(this);
        }
    }
}
