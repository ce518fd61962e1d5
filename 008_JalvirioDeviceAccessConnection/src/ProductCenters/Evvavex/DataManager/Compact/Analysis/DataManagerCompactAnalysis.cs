/*
 * Compact-variant analysis record with no fields of its own. Cloning goes through the copy
 * constructor, and serialization is left entirely to the base class, which may raise a
 * SerializationException that is absorbed here.
 */
using System.Runtime.Serialization;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Analysis;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Analysis
{
    public sealed class DataManagerCompactAnalysis : DataManagerAnalysisBase
    {
        #region Construction
        public DataManagerCompactAnalysis()
        {
        }

        public DataManagerCompactAnalysis(DataManagerCompactAnalysis orig)
            : base(orig)
        {
        }
        #endregion

        #region overriden methods

        public override object Clone()
        {
            // The base copy constructor chain copies every inherited field.
            return new DataManagerCompactAnalysis(this);
        }

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                // If the base throws a SerializationException partway through, the exception is
                // swallowed and the writer keeps whatever was written before it.
                base.Serialize(sw);
            }
            catch (SerializationException)
            {
                // dan't complain
            }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
            }
            catch (SerializationException)
            {
                // don't complain
            }
        }

        #endregion
    }
}
