using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Batch
{
    public class ChannelBatchesInfo : IEquatable<ChannelBatchesInfo>
    {
        public ChannelBatchesInfo(IChannel channel, IDevice device, AnalysisType analysisType)
        {
            Channel = channel;
            Device = device;
            AnalysisType = analysisType;
            //Initialize empty list
            BatchBindings = new List<BatchBinding>();
        }
        
        /// <summary>
        /// The channel, whose data was analyzed
        /// </summary>
        public IChannel Channel { get; private set; }

        /// <summary>
        /// The device of the sampled channel
        /// </summary>
        public IDevice Device { get; private set; }

        /// <summary>
        /// The analysis type used to calculate the batch values
        /// </summary>
        public AnalysisType AnalysisType { get; private set;}

        /// <summary>
        /// Add a list of batch bindings to the batches
        /// </summary>
        /// <param name="batchBindings">List of batch bindings (can be empty, but not <b>null</b></param>
        public void AddBatchBindings(ICollection<BatchBinding> batchBindings)
        {
            if (batchBindings == null)
            {
                throw new ArgumentNullException("batchBindings");
            }

            foreach (var batchBinding in batchBindings)
            {
                BatchBindings.Add(batchBinding);
            }
        }

        /// <summary>
        /// List of calculated batch values for the given channel
        /// </summary>
        public IList<BatchBinding> BatchBindings { get; private set; }

        /// <summary>
        /// Clear batch bindings list
        /// </summary>
        public void ClearBatchBindings()
        {
            //"Erase the world"
            BatchBindings.Clear();
        }

        #region IEquatable<ChannelBatchesInfo> Member

        /// <summary>
        /// Equals Implementation of interface IEquatable on basis of the sampled channel
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(ChannelBatchesInfo other)
        {
            if (other == null)
            {
                return false;
            }

            return Channel.Equals(other.Channel);
        }

        #endregion
    }
}
