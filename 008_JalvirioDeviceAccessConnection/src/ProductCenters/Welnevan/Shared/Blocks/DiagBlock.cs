using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    /// <summary>
    /// Describes a block containing diagnostic data read from the logbook.
    /// </summary>
    [Serializable]
    public class DiagBlock : IDiagBlock
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DiagBlock()
        {
        }

        /// <summary>
        /// Constructor for deserialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public DiagBlock(SerializationInfo info, StreamingContext context)
        {
            var version = info.GetByte("FdmVersionNumber");

            TimeStamp = info.GetDateTime("TimeStamp");
            DaylightSavingTime = info.GetBoolean("DaylightSavingTime");

            DiagnosisCategory = info.GetChar("DiagnosisCategory");
            DiagnosisNumber = info.GetUInt16("DiagnosisNumber");
            ShortDescription = info.GetString("ShortDescription");
            LongDescription = info.GetString("LongDescription");
            DetailDescription = info.GetString("DetailDescription");
            AdditionalInformation = info.GetString("AdditionalInformation");
            EventState = info.GetString("EventState");
        }

        #region Implementation of IDiagBlock

        /// <summary>
        /// The time stamp of the diagnosis entry.
        /// </summary>
        public DateTime TimeStamp { get; set; }
        /// <summary>
        /// Value indicating whether the time stamp refers to winter or summer time.
        /// </summary>
        public bool DaylightSavingTime { get; set; }

        /// <summary>
        /// The diagnosis category. Valid values are (M) maintenance request or (F) device failure.
        /// </summary>
        public char DiagnosisCategory { get; set; }
        /// <summary>
        /// The defined diagnosis number.
        /// </summary>
        public ushort DiagnosisNumber { get; set; }
        /// <summary>
        /// The defined short description of the diagnosis number.
        /// </summary>
        public string ShortDescription { get; set; }
        /// <summary>
        /// The defined long description of the diagnosis number.
        /// </summary>
        public string LongDescription { get; set; }
        /// <summary>
        /// The diagnosis detail description.(This may including channel, slot and port.)
        /// </summary>
        public string DetailDescription { get; set; }
        /// <summary>
        /// The additional information in addition to the descriptions.
        /// </summary>
        public string AdditionalInformation { get; set; }
        /// <summary>
        /// Value indicating whether the diagnosis entry is "arrived"(comes) or "passed"(goes) or n/a for not defined.
        /// </summary>
        public string EventState { get; set; }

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

            info.AddValue("DiagnosisCategory", DiagnosisCategory);
            info.AddValue("DiagnosisNumber", DiagnosisNumber);
            info.AddValue("ShortDescription", ShortDescription);
            info.AddValue("LongDescription", LongDescription);
            info.AddValue("DetailDescription", DetailDescription);
            info.AddValue("AdditionalInformation", AdditionalInformation);
            info.AddValue("EventState", EventState);
        }

        private const byte FdmVersionNumber = 0; 

        #endregion
    }
}
