/*
 * Parses the device's reply to the access-code command into typed values. The base class takes the
 * raw reply string, and the constructor then calls Initialize, which unpacks it into a list of
 * fields. The first character of field 0 goes to InitialzeRtnCode to set the status flags;
 * program, version and CPU number come from fields 1, 3 and 4, and the options are built from
 * field 5. IsValid ends true only if the base and the return code left it true and the three text
 * fields are non-empty. Clone and the copy constructor copy every value and clone the options.
 */
using System;
using System.Collections.Generic;

using Jalvirio.DeviceAccess.Communication.PCW.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    internal class VCmdBaseValue : RecorderCmdValue
	{
		#region Konstruktoren
        public VCmdBaseValue(String result)
			: base(result)
		{
			// Initialize is virtual, so an override in a derived class runs here, before that
			// class's own constructor body, and cannot rely on fields set there.
			Initialize();
		}

		protected VCmdBaseValue(VCmdBaseValue orig)
			: base(orig)
		{
            this.Programm = orig.Programm;
            this.Version = orig.Version;
            this.CpuNr = orig.CpuNr;
            this.Typ = orig.Typ;
			
            this.IsRtnCodeOk = orig.IsRtnCodeOk;
            this.IsRtnCodeOkAndIdsExists = orig.IsRtnCodeOkAndIdsExists;
			this.IsComunicationAllowed = orig.IsComunicationAllowed;
            this.IsSetupLooked = orig.IsSetupLooked;
            this.IsSetupLookedAndIdsExists = orig.IsSetupLookedAndIdsExists;
            this.IsSoftwareCompatible = orig.IsSoftwareCompatible;
            this.IsDeviceSetupEditable = orig.IsDeviceSetupEditable;

            if (orig.Options != null)
            {
                // The options are cloned rather than shared; if Clone returns something that is
                // not a RecorderBasicSettings, the as cast leaves Options null.
                this.Options = orig.Options.Clone() as RecorderBasicSettings;
            }

		}
		#endregion

		#region Methoden
        /// <summary>
        /// Maps the one-character return code to the seven status flags, and every listed case sets
        /// all seven. '0' and '2' allow communication and differ only in which OK flag is set. 'R',
        /// 'S', 'X' and 'T' block communication: 'S' keeps everything compatible and editable, 'X'
        /// marks the software incompatible and 'T' marks the setup not editable. Only '9' and
        /// unknown codes touch IsValid, setting it false.
        /// </summary>
        protected virtual void InitialzeRtnCode(Char c)
        {
            switch (c)
            {
                case '0':
                    {
                        // Ok
                        this.IsRtnCodeOk = true;
                        this.IsRtnCodeOkAndIdsExists = false;
                        this.IsComunicationAllowed = true;

                        this.IsSetupLooked = false;
                        this.IsSetupLookedAndIdsExists = false;
                        this.IsSoftwareCompatible = true;
                        this.IsDeviceSetupEditable = true;
                    }
                    break;
                case '2':
                    {
                        // Ok und IDs somit existent
						this.IsRtnCodeOk = false;
						this.IsRtnCodeOkAndIdsExists = true;
						this.IsComunicationAllowed = true;

						this.IsSetupLooked = false;
						this.IsSetupLookedAndIdsExists = false;
						this.IsSoftwareCompatible = true;
						this.IsDeviceSetupEditable = true;
                    }
                    break;
                case '9':
                    {
						this.IsRtnCodeOk = false;
						this.IsRtnCodeOkAndIdsExists = false;
						this.IsComunicationAllowed = false;

						this.IsSetupLooked = false;
						this.IsSetupLookedAndIdsExists = false;
						this.IsSoftwareCompatible = false;
						this.IsDeviceSetupEditable = false;
						Logger.Error("VCmdBaseValue.InitialzeRtnCode == 9.");
						this.IsValid = false;
                    }
                    break;
                case 'R':
                    {
						this.IsRtnCodeOk = false;
						this.IsRtnCodeOkAndIdsExists = false;
						this.IsComunicationAllowed = false;

						this.IsSetupLooked = true;
						this.IsSetupLookedAndIdsExists = false;
						this.IsSoftwareCompatible = true;
						this.IsDeviceSetupEditable = true;
                    }
                    break;
                case 'S':
                    {
                        this.IsRtnCodeOk = false;
						this.IsRtnCodeOkAndIdsExists = false;
						this.IsComunicationAllowed = false;

						this.IsSetupLooked = false;
						this.IsSetupLookedAndIdsExists = true;
						this.IsSoftwareCompatible = true;
						this.IsDeviceSetupEditable = true;
                    }
                    break;
                case 'X':
                    {
						this.IsRtnCodeOk = false;
						this.IsRtnCodeOkAndIdsExists = false;
						this.IsComunicationAllowed = false;

						this.IsSetupLooked = false;
						this.IsSetupLookedAndIdsExists = true;
						this.IsSoftwareCompatible = false;
						this.IsDeviceSetupEditable = true;
					}
                    break;
                case 'T':
                    {
						this.IsRtnCodeOk = false;
						this.IsRtnCodeOkAndIdsExists = false;
						this.IsComunicationAllowed = false;

						this.IsSetupLooked = false;
						this.IsSetupLookedAndIdsExists = true;
						this.IsSoftwareCompatible = true;
						this.IsDeviceSetupEditable = false;
					}
                    break;
                default:
                    {
						// Unknown codes leave all seven flags as they were, which on a fresh parse
						// are false.
						Logger.Error("VCmdBaseValue.InitialzeRtnCode Unknown.");
						this.IsValid = false;
                    }
                    break;
            }
        }

        protected virtual void Initialize()
		{
            // Fields are matched by index: for example fields "0", "P", "", "1.0", "2", "opts"
            // give return code '0', Programm "P", Version "1.0", CpuNr "2" and options parsed from
            // "opts"; field 2 and any field past 5 are ignored.
            List<String> unpackedString = this.Value<List<String>>(typeof(PCWProtocolAdapter.VCmdDataKeys));
			for (Int32 i = 0; i < unpackedString.Count; i++)
			{
				switch (i)
				{
					case 0:
						{
                            // Only the first character counts, so "0x" acts like "0"; an empty
                            // field 0 throws IndexOutOfRangeException.
                            this.InitialzeRtnCode(unpackedString[i][0]);
						}
						break;
					case 1:
						{
							this.Programm = unpackedString[i];
						}
						break;
					case 3:
						{
							this.Version = unpackedString[i];
						}
						break;
					case 4:
						{
							this.CpuNr = unpackedString[i];
						}
						break;
					case 5:
						{
                            this.InitializeOptions(unpackedString[i]);
						}
						break;
					default:
						{
						}
						break;
				}
			}

            // With fewer than five fields Version or CpuNr stays null and the result is invalid;
            // with fewer than six fields Options stays null without affecting IsValid.
            this.IsValid = this.IsValid
                            && !String.IsNullOrEmpty(this.Programm)
                            && !String.IsNullOrEmpty(this.Version)
                            && !String.IsNullOrEmpty(this.CpuNr);
		}

		/// <summary>
		/// Virtual, so a derived value class can override how the options field is parsed; here the
		/// whole field goes to the RecorderBasicSettings constructor.
		/// </summary>
		protected virtual void InitializeOptions(String options)
		{
            this.Options = new RecorderBasicSettings(options);
		}
		#endregion

        #region Eigenschaften
        public RecorderBasicSettings Options
        {
            get;
            protected set;
        }

        public String Programm
        {
            get;
            protected set;
        }

        public String Version
        {
            get;
            protected set;
        }

        public String CpuNr
        {
            get;
            protected set;
        }

        public UInt16 Typ
        {
            get;
            protected set;
        }
        
        public Boolean IsRtnCodeOk
		{
			get;
            protected set;
		}

		public Boolean IsRtnCodeOkAndIdsExists
		{
			get;
            protected set;
		}

		public Boolean IsComunicationAllowed
		{
			get;
            protected set;
		}

		public Boolean IsSetupLooked
		{
			get;
            protected set;
		}

		public Boolean IsSetupLookedAndIdsExists
		{
			get;
            protected set;
		}

		public Boolean IsSoftwareCompatible
		{
			get;
			protected set;
		}

		public Boolean IsDeviceSetupEditable
		{
			get;
			protected set;
		}
        #endregion

        #region IClonableCmdValue Members

        /// <summary>
        /// A derived class that does not override Clone gets a plain VCmdBaseValue back, not an
        /// instance of its own type.
        /// </summary>
        public override object Clone()
        {
            return new VCmdBaseValue(this);
        }

        #endregion
    }
}
