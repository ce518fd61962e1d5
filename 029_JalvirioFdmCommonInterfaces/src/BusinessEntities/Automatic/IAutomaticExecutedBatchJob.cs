/*
 * Links an executed batch, its batch settings and a job by long ids; equatable with other
 * instances and cloneable.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic
{
    public interface IAutomaticExecutedBatchJob : IAutomaticEntity, IEquatable<IAutomaticExecutedBatchJob>, ICloneable
    {
        long BatchId { get; set; }

        long BatchSettingsId { get; set; }

        long JobId { get; set; }
    }
}
