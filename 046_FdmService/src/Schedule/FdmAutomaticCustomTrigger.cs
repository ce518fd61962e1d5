/*
 * Quartz trigger that fires a job once, right away. ComputeFirstFireTimeUtc sets the next fire
 * time to the current UTC time, Triggered clears it, and GetMayFireAgain reports false, so no
 * further firing follows; the other time queries just return the current UTC time.
 */
using System;

using Quartz;
using Quartz.Job;
using Quartz.Util;
using Quartz.Spi;
using Jalvirio.Fdm.Automatic.WindowsService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule
{
  public class FdmAutomaticCustomTrigger : Trigger
  {
    #region C'tor

    private DateTime? nextFireTimeUtc;

    public FdmAutomaticCustomTrigger()
    {
      
    }//C'tor

    #endregion

    #region public

    public override DateTime? ComputeFirstFireTimeUtc(ICalendar cal)
    {
      // This is the only place that sets a fire time; the calendar argument is ignored.
      nextFireTimeUtc = DateTime.UtcNow;
      return nextFireTimeUtc;
    }//ComputeFirstFireTimeUtc

    #endregion

    #region Trigger impl

    public override DateTime? FinalFireTimeUtc
    {
      get { return DateTime.UtcNow; }
    }//FinalFireTimeUtc

    public override DateTime? GetFireTimeAfter(DateTime? afterTime)
    {
      return DateTime.UtcNow;
    }//GetFireTimeAfter

    public override bool GetMayFireAgain()
    {
      return false;
    }//GetMayFireAgain

    public override DateTime? GetNextFireTimeUtc()
    {
      return nextFireTimeUtc;
    }//GetNextFireTimeUtc

    public override DateTime? GetPreviousFireTimeUtc()
    {
      return DateTime.UtcNow;
    }//GetPreviousFireTimeUtc

    public override bool HasMillisecondPrecision
    {
      get { return false; }
    }//HasMillisecondPrecision

    public override void Triggered(ICalendar cal)
    {
      // Clearing the stored time makes GetNextFireTimeUtc return null after the single firing.
      nextFireTimeUtc = null;
    }//Triggered

    public override void UpdateAfterMisfire(ICalendar cal)
    {
    }//UpdateAfterMisfire

    public override void UpdateWithNewCalendar(ICalendar cal, TimeSpan misfireThreshold)
    {
    }//UpdateWithNewCalendar

    /// <summary>
    /// Every misfire instruction is accepted, and the misfire and calendar updates above do
    /// nothing.
    /// </summary>
    protected override bool ValidateMisfireInstruction(int misfireInstruction)
    {
      return true;
    }//ValidateMisfireInstruction

    #endregion
  }//FdmAutomaticCustomTrigger
}
