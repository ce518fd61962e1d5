/*
 * Common shape of an automatic job: settable name, host, active flag and trigger, plus a JobType
 * that has only a getter.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic
{
    public interface IAutomaticJob : IAutomaticEntity, IEquatable<IAutomaticJob>,  ICloneable
    {
        string Name { get; set;}
        
        string Host { get; set; }
        
        bool Activ { get; set; }
        
        IAutomaticJobTrigger Trigger { get; set;}
        
        ExecutedJobTypes JobType { get; }
    }
}
