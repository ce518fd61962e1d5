/*
 * Shared helpers for scheduled export jobs: they check templates for batch settings and unexported
 * batches, collect template batches, find the last export time from files on disk, and compute
 * intervals missed between runs. The helpers keep no state of their own; they read from DbAdapter,
 * from the job's FireTime and NextFireTime, and from triggerHelper.MinStartTime inherited from
 * FdmAutomaticJobBase.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs
{
  public abstract class FdmAutomaticExportJobBase : FdmAutomaticJobBase
  {
    #region Nested Types

    /// <summary>
    /// Selects the file extension searched for in GetLastExportTime.
    /// </summary>
    protected enum FileExportFormat
    {
      Excel,
      CSV,
      Binary,
      Pdf
    }

    #endregion

    #region Ctor

    protected FdmAutomaticExportJobBase( FdmDbAutomaticJobBase settings, FdmDatabaseAdapter dbAdapter, DateTime startTime, DateTime fireTime, DateTime nextFireTime, DateTime? previousFireTime )
      : base( settings, dbAdapter, startTime, fireTime, nextFireTime, previousFireTime )
    {
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// A negative id or a template missing from the database gives false.
    /// </summary>
    protected bool ExistsBatchSettings( long templateId )
    {
      if( templateId < 0 )
      {
        return false;
      }
      IVisualizationTemplate template = DbAdapter.GetTemplate( templateId );
      if( template == null )
      {
        return false;
      }
      return ExistsBatchSettings( template );
    }

    protected bool ExistsBatchSettings( IVisualizationTemplate template )
    {
      if( template == null )
      {
        return false;
      }
      foreach( ITemplateData templateData in template.TemplateData )
      {
        // True at the first template data entry with at least one batch settings id.
        if ( templateData.BatchSettingsDatabaseId != null && templateData.BatchSettingsDatabaseId.Count > 0)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// True when at least one batch of the template has no executed-batch record for this job's
    /// settings id. No batches gives false; batches but no executed records gives true.
    /// </summary>
    protected bool ExistsNewBatchTemplateValues( long templateId )
    {
      if( templateId < 0 )
      {
        return false;
      }
      List<IBatch> batchesFromTemplateList = DbAdapter.GetAllBatchesFromTemplate( templateId );
      if( batchesFromTemplateList == null || batchesFromTemplateList.Count <= 0 )
      {
        return false;
      }
      List<IAutomaticExecutedBatchJob> executedBatchJobs = DbAdapter.GetExecutedBatchJobsById( DbSettings.Id );
      if( executedBatchJobs == null || executedBatchJobs.Count <= 0 )
      {
        return true;
      }
      foreach( IBatch currentBatch in batchesFromTemplateList )
      {
        if( !executedBatchJobs.Exists( e => e.BatchId == currentBatch.DatabaseId ) )
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Collects the batches of every batch settings id across all template data; the template must
    /// not be null.
    /// </summary>
    protected List<IBatch> GetTemplateBatches( IVisualizationTemplate template )
    {
      List<IBatch> templateBatches = new List<IBatch>();
      foreach( ITemplateData templateData in template.TemplateData )
      {
        if( templateData.BatchSettingsDatabaseId != null )
        {
          foreach( long settingsId in templateData.BatchSettingsDatabaseId )
          {
            templateBatches.AddRange( DbAdapter.GetBatchesBySettingsId( settingsId ) );
          }
        }
      }
      return templateBatches;
    }

    /// <summary>
    /// An empty path returns startTime and no matching file returns null. Otherwise it returns the
    /// latest write time among matching files, cut to whole minutes.
    /// </summary>
    protected DateTime? GetLastExportTime( DateTime startTime, TimeSpan ts, string path, string fileName, FileExportFormat format )
    {
      if( string.IsNullOrEmpty( path ) )
      {
        return startTime;
      }
      fileName = Path.GetFileNameWithoutExtension( fileName );
      string[] files = null;
      switch( format )
      {
        case FileExportFormat.Excel:
          // The pattern matches the base name followed by anything, e.g. file name report.xls
          // searches report*.xls.
          files = Directory.GetFiles( path, fileName + "*.xls", SearchOption.TopDirectoryOnly );
          break;
        case FileExportFormat.CSV:
          files = Directory.GetFiles( path, fileName + "*.csv", SearchOption.TopDirectoryOnly );
          break;
        case FileExportFormat.Binary:
          files = Directory.GetFiles( path, fileName + "*.fdm", SearchOption.TopDirectoryOnly );
          break;
        case FileExportFormat.Pdf:
          files = Directory.GetFiles( path, fileName + "*.pdf", SearchOption.TopDirectoryOnly );
          break;
        default:
          throw new ArgumentOutOfRangeException( "format" );
      }
      if ( files == null || files.Length <= 0)
      {
        return null;
      }
      // MinStartTime is the starting value; if no file is newer than it, startTime is returned
      // instead.
      DateTime tolatestTime = triggerHelper.MinStartTime;
      foreach ( string fileInfoString in files)
      {
        DateTime fileChangesTime = File.GetLastWriteTime( fileInfoString );
        if( fileChangesTime.CompareTo( tolatestTime ) > 0 )
        {
          tolatestTime = fileChangesTime;
        }
      }
      if( tolatestTime.CompareTo( triggerHelper.MinStartTime) == 0)
      {
        tolatestTime = startTime;
      }
      else
      {
        // Drops sub-second ticks, then the seconds, e.g. 10:42:37.820 becomes 10:42:37 and then
        // 10:42:00.
        tolatestTime = new DateTime( tolatestTime.Ticks - tolatestTime.Ticks % TimeSpan.TicksPerSecond, tolatestTime.Kind );
        tolatestTime = tolatestTime.AddSeconds( -tolatestTime.Second );
      }
      return tolatestTime;
    }

    protected bool IsLastExportSucceeded( DateTime fireTime, DateTime nextFireTime, DateTime lastFileExport )
    {
      // The schedule interval comes from the job's FireTime and NextFireTime properties, with 59
      // seconds of tolerance. With a one-hour interval and fireTime 12:00, a last export at
      // 11:00:30 gives 0:59:30 and true, while 10:58 gives 1:02 and false.
      TimeSpan nextFireDelta = NextFireTime.Subtract( FireTime ).Duration();
      TimeSpan lastFireDelta = fireTime.Subtract( lastFileExport ).Duration();
      return lastFireDelta.CompareTo( nextFireDelta.Add( new TimeSpan( 0, 0, 59 ) ) ) <= 0;
    }

    protected DateTime GetMissingExportStart( DateTime fireTime, DateTime nextFireTime, DateTime lastUpdate )
    {
      // Adds one schedule interval to the last update, e.g. 10:00 with a one-hour interval gives
      // 11:00.
      TimeSpan nextFireDelta = NextFireTime.Subtract( FireTime ).Duration();
      return lastUpdate.Add( nextFireDelta );
    }

    protected List<IPeriod> GetAllMissingExports( DateTime fireTime, DateTime nextFireTime, DateTime lastUpdate, TimeSpan timeSlot )
    {
      fireTime = fireTime.AddSeconds( -fireTime.Second );
      nextFireTime = nextFireTime.AddSeconds( -nextFireTime.Second );
      TimeSpan nextFireDelta = nextFireTime.Subtract( fireTime ).Duration();
      List<IPeriod> periods = new List<IPeriod>();
      DateTime intervalFrom = lastUpdate;
      // A last update on or before 2000-01-01, or on or after 2500-01-01, yields no periods.
      if ( intervalFrom.CompareTo( new DateTime( 2000, 1, 1) ) <= 0 || intervalFrom.CompareTo( new DateTime( 2500, 1, 1) ) >= 0 )
      {
        return periods;
      }
      // Steps one interval at a time while the next step stays before fireTime; a zero interval
      // skips the loop. With fire 13:00, next 14:00, lastUpdate 10:00 and a one-hour slot, it adds
      // 10:00–11:00 and 11:00–12:00 and stops because 13:00 is not before 13:00.
      while ( nextFireDelta > TimeSpan.Zero && intervalFrom.Add( nextFireDelta ).CompareTo( fireTime ) < 0 )
      {
        intervalFrom = intervalFrom.Add( nextFireDelta );
        periods.Add( new Period( intervalFrom.Subtract( timeSlot ), intervalFrom ) );
      }
      return periods;
    }

    #endregion
  }
}
