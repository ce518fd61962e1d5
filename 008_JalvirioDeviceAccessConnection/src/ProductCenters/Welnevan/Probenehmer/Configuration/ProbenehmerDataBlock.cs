namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Probenehmer.Configuration
{
    using Jalvirio.DeviceAccess.Connection.Shared.Configuration;

    /// <summary>
    /// <c>Probenehmer</c> device data block implementation.
    /// </summary>
    public class ProbenehmerDataBlock : DeviceDataBlockBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProbenehmerDataBlock"/> class.
        /// </summary>
        public ProbenehmerDataBlock()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProbenehmerDataBlock"/> class.
        /// </summary>
        /// <param name="orig">Source object.</param>
        private ProbenehmerDataBlock(ProbenehmerDataBlock orig)
            : base(orig)
        {
        }

        /// <summary>
        /// Clones the current object.
        /// </summary>
        /// <returns>The clone instance.</returns>
        public override object Clone()
        {
            return new ProbenehmerDataBlock(this);
        }
    }
}
