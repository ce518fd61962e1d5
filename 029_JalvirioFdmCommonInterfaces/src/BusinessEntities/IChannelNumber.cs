/*
 * A channel given by an integer number and a flag telling analog from digital.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    public interface IChannelNumber : IEquatable<IChannelNumber>, IBinaryDataAccess
    {
        int Number { get; set; }


        bool IsAnalog { get; set; }
    }
}
