using System;
using System.Text;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    /// <summary>
    /// Describes a block containing a parameterization data read frome the logbook.
    /// </summary>
    [Serializable]
    public class ParamBlock : IParamBlock
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ParamBlock()
        {
        }

        /// <summary>
        /// Constructor for deserialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public ParamBlock(SerializationInfo info, StreamingContext context)
        {
            var version = info.GetByte("FdmVersionNumber");

            TimeStamp = info.GetDateTime("TimeStamp");
            DaylightSavingTime = info.GetBoolean("DaylightSavingTime");

            UserId = info.GetUInt16("UserId");
            UserName = info.GetString("UserName");
            ProjectType = info.GetString("ProjectType");
            MeasuredChannel = info.GetString("MeasuredChannel");
            ParameterName = info.GetString("ParameterName");
        }

        #region Implementation of IParamBlock

        /// <summary>
        /// The time stamp of the measurement.
        /// </summary>
        public DateTime TimeStamp { get; set; }
        /// <summary>
        /// Value indicating whether the time stamp refers to winter or summer time.
        /// </summary>
        public bool DaylightSavingTime { get; set; }

        /// <summary>
        /// The user account id, if the person who performs the operation is not logged in or if a user management is not available the text "Un-known" is returned.
        /// </summary>
        public ushort UserId { get; set; }
        /// <summary>
        /// The name of the user account, if the person who performs the operation is not logged in or if a user management is not available the text "Unknown" is returned.
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// The project type of the changed parameter or entity. 
        /// </summary>
        public string ProjectType { get; set; }
        /// <summary>
        /// The channel name that is currently measured. If all channels are affected "All channels" is returned.
        /// </summary>
        public string MeasuredChannel { get; set; }
        /// <summary>
        /// The name of the parameter or entity that has been changed.
        /// </summary>
        public string ParameterName { get; set; }

        #endregion

        #region Implementation of ISerializable

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param><param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
        /// <exception cref="ArgumentNullException">If the <paramref name="info"/> parameter is a null reference.</exception>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("FdmVersionNumber", FdmVersionNumber);

            info.AddValue("TimeStamp", TimeStamp);
            info.AddValue("DaylightSavingTime", DaylightSavingTime);

            info.AddValue("UserId", UserId);
            info.AddValue("UserName", UserName);
            info.AddValue("ProjectType", ProjectType);
            info.AddValue("MeasuredChannel", MeasuredChannel);
            info.AddValue("ParameterName", ParameterName);
        }

        private const byte FdmVersionNumber = 0; 

        #endregion
    }
}
