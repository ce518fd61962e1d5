using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections
{
    /// <summary>
    /// Contains the batch which is selected by the user and especially selected batch settings which were selected by the user.
    /// </summary>
    public class SelectedBatch
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedBatch"/> class.
        /// </summary>
        /// <param name="batch">Batch selected by the user.</param>
        /// <param name="batchSetting">The batch setting selected by the user.</param>
        public SelectedBatch(IBatch batch, IBatchSetting batchSetting)
        {
            Batch = batch;
            BatchSetting = batchSetting;
        }

        /// <summary>
        /// Gets the batch setting selected by the user.
        /// </summary>
        public IBatchSetting BatchSetting { get; private set; }

        /// <summary>
        /// Gets the batch which is selected by the user.
        /// </summary>
        public IBatch Batch { get; private set; }
    }
}
