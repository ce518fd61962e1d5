/*
 * Common base for the logbook entry types. It has a read-only timestamp, daylight-saving flag,
 * logbook type and message, plus a database id and binary data access.
 */
using System;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer
{
    public interface ILogbook: IBusinessEntity, IBinaryDataAccess 
    {
        DateTime Timestamp {get;}

        bool DaylightSavingTime { get; }
        
        LogbookType LogbookType {get;}

        string Message { get; }
    }
}
