/*
 * Tag parameter for the recorder that can be read and written: both constructors pass their
 * argument to DeviceTagParameter, and Tag converts between the stored value and a string.
 */
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Connection.Shared.Parameter;
using System; 
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{

    public class TagParam : DeviceTagParameter
    {
        #region constructors
        /// <summary>
        /// Create a new TagParam instance.
        /// </summary>
        /// <param name="communication"></param>
        public TagParam(CDICommunicationBase communication)
            : base(communication)
        {
        }

        /// <summary>
        /// Create a new TagParam instance.
        /// </summary>
        /// <param name="value"></param>
        public TagParam(Byte[] value)
            : base(value)
        {
        }
        #endregion

        #region method overrides

        public override String Tag
        {
            get
            {
                // Reading gives null when IsValid is false, otherwise the stored bytes decoded as
                // UTF8String.
                if(!IsValid)
                {
                    return null;
                }
                return this.Value<UTF8String>().ToString();
            }
            set
            {
                // Writing hands the plain string to Value<String>, a different type from the
                // UTF8String used when reading.
                this.Value<String>(value);
            }
        } 
        #endregion
    }
}
