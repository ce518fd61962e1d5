/*
 * A serializable exception that adds no state of its own; each constructor passes its arguments
 * unchanged to System.Exception, including the protected constructor used when an instance is
 * deserialized.
 */
namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    #region Using Directives

    using System;
    using System.Runtime.Serialization;

    #endregion

    [Serializable]
    public class DataManipulationException : Exception
    {
        public DataManipulationException()
		{
		}
		
		public DataManipulationException(string message)
            : base(message)
		{
		}
		
		public DataManipulationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
		
		protected DataManipulationException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
            // custom Exception, nothing to serialize/deserialize
        }
    }
}
