namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Probenehmer.Configuration
{
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
    using Jalvirio.DeviceAccess.Connection.Shared.Configuration;

    /// <summary>
    /// <c>Probenehmer</c> device configuration implementation.
    /// </summary>
    public class ProbenehmerConfiguration : DeviceConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProbenehmerConfiguration"/> class.
        /// </summary>
        public ProbenehmerConfiguration()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProbenehmerConfiguration"/> class.
        /// </summary>
        /// <param name="orig">Source object.</param>
        private ProbenehmerConfiguration(ProbenehmerConfiguration orig)
            : base(orig)
        {
            LogbookType = orig.LogbookType;
            HumanReadableName = orig.HumanReadableName;
        }

        /// <summary>
        /// Gets the logbook type.
        /// </summary>
        public LogbookType LogbookType { get; internal set; }

        /// <summary>
        /// Gets or sets the human readable name.
        /// </summary>
        public string HumanReadableName { get; set; }

        /// <summary>
        /// Clones the current object.
        /// </summary>
        /// <returns>The clone instance.</returns>
        public override object Clone()
        {
            return new ProbenehmerConfiguration(this);
        }
    }
}
