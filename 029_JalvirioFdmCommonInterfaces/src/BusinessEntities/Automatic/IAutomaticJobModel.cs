/*
 * Groups jobs into one list to insert or update and one list to remove; both are get-only, so
 * callers change the lists' contents.
 */
using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic
{
    public interface IAutomaticJobModel
    {
       List<IAutomaticJob> InsertOrUpdateJobs{get;}

       List<IAutomaticJob> RemoveJobs {get;}
    }
}
