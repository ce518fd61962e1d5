/*
 * Decodes the binary reply of the DK read-out. The constructor hands the bytes to the base class
 * and runs Initialize, which walks the entries Value returns for the DkCmdDataKey layout. It sets
 * ExistMore from the return code, Number from the second entry and Data from the third. There is
 * no empty-reply check and no exception handler here, so an exception raised while parsing leaves
 * the constructor. Clone copies the parsed fields through a private copy constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Jalvirio.DeviceAccess.Communication.PCW.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
	internal class DkCmdValue : RecorderBinaryCmdValue, IReadOutCmdValue
	{
		#region Konstruktoren
		public DkCmdValue(Byte[] result)
			: base(result)
		{
			Initialize();
		}

		/// <summary>
		/// Copies the parsed fields; Data is the same array reference as in the original.
		/// </summary>
		DkCmdValue(DkCmdValue orig)
			: base(orig)
		{
			this.Number = orig.Number;
			this.Data = orig.Data;
            this.BlockNotExists = orig.BlockNotExists;
            this.ExistMore = orig.ExistMore;
		}
		#endregion

		#region Methoden
		void Initialize()
		{
            // Reset on every parse; nothing in this file sets it true.
            this.PCIdAlreadyInUse = false;

			List<Byte[]> unpackedByte = this.Value<List<Byte[]>>(typeof(PCWProtocolAdapter.DkCmdDataKey));
            for (Int32 i = 0; i < unpackedByte.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        {
                            this.ExistMore = false;
                            // Return code "D" sets ExistMore true, "F" leaves it false, and any
                            // other text marks the value invalid.
                            String returnCode = Encoding.Default.GetString(unpackedByte[i]);
                            switch (returnCode)
                            {
                                case "F":
                                    {
                                    }
                                    break;
                                case "D":
                                    {
                                        this.ExistMore = true;
                                    }
                                    break;
                                default:
                                    {
                                        Logger.Error("DkCmdValue.Initialize Unknown DaCmdDataKey.ReturnCode.");
                                        this.IsValid = false;
                                    }
                                    break;
                            }
                        }
                        break;
                    case 1:
                        {
                            UInt16 number;
                            // UInt16 rejects negative and oversized text, so "-1" or "70000" leave
                            // Number unchanged, while "65535" is accepted.
                            if (!UInt16.TryParse(Encoding.Default.GetString(unpackedByte[i]), out number))
                            {
                                continue;
                            }
                            this.Number = number;
                        }
                        break;
                    case 2:
                        {
                            this.Data = unpackedByte[i];
                            if (this.Data == null)
                            {
                                this.IsValid = false;
                            }
                        }
                        break;
                    // A fourth or later entry marks the value invalid without stopping the loop.
                    default:
                        {
                            Logger.Error("DkCmdValue.Initialize Unknown Value.");
                            this.IsValid = false;
                        }
                        break;
                }
            }
		}
		#endregion

        #region Eigenschaften
        /// <summary>
        /// Stays 0 when the second entry is missing or is not a valid unsigned 16-bit number.
        /// </summary>
        public UInt16 Number
        {
            get;
            set;
        }

        public Byte[] Data
        {
            get;
            set;
        }

        public Boolean ExistMore
        {
            get;
            set;
        }

        public Boolean PCIdAlreadyInUse
        {
            get;
            set;
        }

        /// <summary>
        /// Not set by Initialize; it changes only through its setter and is carried over by the
        /// copy constructor.
        /// </summary>
        public Boolean BlockNotExists
        {
            get;
            set;
        }
        #endregion

        #region IClonableCmdValue Members
        public override Object Clone()
        {
            return new DkCmdValue(this);
        }
        #endregion
    }
}
