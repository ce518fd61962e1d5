/*
 * Holds bunkering settings (profile, operation and a maximum tons-per-hour limit) and supports
 * serialization and cloning. The public constructor sets defaults. The protected copy constructor
 * backs Clone, and the serialization constructor reads back the keys that GetObjectData writes.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Templates
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    using Jalvirio.Fdm.Common.Interfaces.TemplateService;

    [Serializable]
    public class Bunkering : IBunkering
    {
        #region Constants
        /// <summary>
        /// Written under "FdmVersionNumber" on every serialization.
        /// </summary>
        private const byte FDM_VERSION_NUMBER = 0x00;
        #endregion

        #region Constructors
        public Bunkering()
        {
            this.Profile = BunkeringProfile.MARPOL13;
            this.Operation = BunkeringOperation.Recieving;
            // The defaults are the MARPOL13 profile, the Recieving operation and 1500 tons per
            // hour.
            this.MaxTonsPerHour = 1500;
        }

        /// <summary>
        /// Copies all three values from `bunkering`, which must not be null.
        /// </summary>
        protected Bunkering(Bunkering bunkering)
        {
            this.Profile = bunkering.Profile;
            this.Operation = bunkering.Operation;
            this.MaxTonsPerHour = bunkering.MaxTonsPerHour;
        }

        protected Bunkering(SerializationInfo info, StreamingContext context)
        {
            // The enums are stored as int and cast back here. The key names must match those used
            // in GetObjectData.
            this.Profile = (BunkeringProfile)info.GetInt32("Profile");
            this.Operation = (BunkeringOperation)info.GetInt32("Operation");
            this.MaxTonsPerHour = info.GetInt32("MaxTonsPerHour");
        }
        #endregion

        #region IBunkering
        public BunkeringProfile Profile { get; set; }
        public BunkeringOperation Operation { get; set; }
        public int MaxTonsPerHour { get; set; }

        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            //
            // Add [version: 0]
            //             
            info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);

            //
            // Add values
            //   
            info.AddValue("Profile", (int)this.Profile);
            // Enums are written as int values, matching the GetInt32 reads in the serialization
            // constructor.
            info.AddValue("Operation", (int)this.Operation);
            info.AddValue("MaxTonsPerHour", this.MaxTonsPerHour);
        }

        #endregion

        #region ICloneable
        public object Clone()
        {
            // The clone is a new Bunkering holding the same three values.
            return new Bunkering(this);
        }
        #endregion
    }
}
