/*
 * Reads the text reply to a DI command and reports the flag in the first character of the first
 * entry as ExistValues. Initialize runs from the constructor and reads the DiCmdDataKey split.
 * Later entries are ignored because the switch has no other case. Clone copies ExistValues.
 */
using System;
using System.Collections.Generic;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
    #region Klassendefinition
    internal class DiCmdValue : RecorderCmdValue
    {
        #region Construction
        public DiCmdValue(string result) : base(result)
        {
            Initialize();
        }
        
        private DiCmdValue(DiCmdValue orig) : base(orig)
        {
            ExistValues = orig.ExistValues;
        }
        #endregion

        #region Initialization
        private void Initialize()
        {
            List<string> result = Value<List<string>>(typeof(DiCmdDataKey));
            for (int i = 0; i < result.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        int cmd;
                        // Only the first character is read, so "10" counts as 1. A non-digit such
                        // as "x" makes TryParse fail, which leaves ExistValues false and IsValid
                        // untouched.
                        if (int.TryParse(result[i][0].ToString(), out cmd))
                        {
                            switch (cmd)
                            {
                                case 1: //Cmd exists in search strings
                                    {
                                        ExistValues = true;
                                        break;
                                    }
                                case 0: //Cmd not exists in search strings
                                    {
                                        ExistValues = false;
                                        break;
                                    }
                                // Digits 2 to 9 are not a known flag. They are logged and make the
                                // value invalid, while ExistValues keeps its default of false.
                                default:
                                    Logger.Error("DiCmdValue Unknown DiCmdDataKey Cmd.");
                                    IsValid = false;
                                    break;
                            }
                        }
                        continue;
                }
            }
        }
        #endregion

        #region IDM Methods
        public bool ExistValues { get; private set; }
        #endregion                                

        #region ICloneable Methods
        public override object Clone()
        {
            return new DiCmdValue(this);
        }
        #endregion
    }
    #endregion
}
