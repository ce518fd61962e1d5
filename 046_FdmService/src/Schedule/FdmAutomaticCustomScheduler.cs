/*
 * Runs automatic jobs when a recorder reports a batch state change over a network port, not on a
 * clock. ScheduleJob resolves the valid devices for a job detail, wraps the job in an
 * FdmCustomTrigger and stores both in deviceTriggerList. It also registers the device serial
 * numbers with the RecorderPortListener. When the listener calls OnAfterBatchStateChanged, the
 * serial number in the message selects every stored job that owns a device with that serial; the
 * jobs are sorted so Mix jobs run first, and each is handed to FdmAutomaticServiceController
 * through FdmCustomTrigger.Execute. UnScheduleJob and Release undo the registration, and the
 * scheduling and query methods lock on the instance.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Runtime.CompilerServices;

using Quartz;
using Quartz.Impl;
using Quartz.Job;
using Quartz.Util;

using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Automatic.WindowsService;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder;
using Jalvirio.Shared.Logging;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Fdm.Common.TopologyService;
using Jalvirio.Fdm.Common.DeviceAccessService;
using Jalvirio.Fdm.Automatic.Resources;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule
{
  public class FdmAutomaticCustomScheduler : IDisposable
  {
    #region Internal class

    /// <summary>
    /// Holds one scheduled job and forwards each of its firings to the service controller; it is
    /// not a Quartz trigger, and only the listener callback in this class calls Execute.
    /// </summary>
    private class FdmCustomTrigger
    {
      private readonly EventLogger logger = EventLogger.GetLogger(Settings.Default.Logger);

      public FdmCustomTrigger(string name, string group, 
      FdmDbAutomaticJobBase jobBase, JobDataMap jobDataMap, bool isAdditionalExtern,
      FdmDatabaseAdapter dbAdapter)
      {
        JobMap = jobDataMap;
        Name = name;
        Group = group;
        JobBase = jobBase;
        // Fire times start at DateTime.MaxValue. Only Execute moves LastFireTime, so NextFireTime
        // and PreviousFireTime keep this value for the trigger's lifetime because their setters
        // are private and only this constructor sets them.
        LastFireTime = DateTime.MaxValue;
        // StartTime comes from the local clock, while Execute stamps firings with UTC.
        StartTime = DateTime.Now;
        PreviousFireTime = DateTime.MaxValue;
        NextFireTime = DateTime.MaxValue;
        IsAdditionalExtern = isAdditionalExtern;
        DbAdapter = dbAdapter;
      }//C'tor

      #region property

      public FdmDatabaseAdapter DbAdapter { get; private set; }

      public JobDataMap JobMap { get; private set; }

      public DateTime StartTime { get; private set; }

      public DateTime PreviousFireTime { get; private set; }

      public DateTime NextFireTime { get; private set; }

      public DateTime LastFireTime { get; private set; }

      public string Name { get; private set; }

      public string Group { get; private set; }

      public FdmDbAutomaticJobBase JobBase { get; private set; }

      public bool IsAdditionalExtern { get; private set; }    

      #endregion

      #region public

      /// <summary>
      /// Synchronized locks on this trigger instance, so two firings of the same job cannot
      /// overlap.
      /// </summary>
      [MethodImpl(MethodImplOptions.Synchronized)]
      public void Execute(Device device, bool isDeviceReadoutNecessary)
      {
        // A null device means no device was picked for this job, and the call returns without
        // touching LastFireTime.
        if (!this.IsExecutable(device)) return;

        DateTime now = DateTime.UtcNow;
        try
        {
          logger.Info("FdmCustomTriggerJob.OnAfterBatchStateChanged. Receive batch stopped callback.");

          // The firing device is stored as external info on the job's own trigger before the job
          // is passed to the controller.
          JobBase.Trigger.ExternInfo = new ExternalInfo
          {
            Device = device
          };

          // A separate read job is queued first unless the caller ruled it out or this job is
          // itself a read job; the caller passes true at most once per event, so a device shared
          // by several jobs is read once.
          if (isDeviceReadoutNecessary && 
              !(JobBase is FdmDbAutomaticReadJob))
          {
            // The read job gets Id -1 and points back to this job through MasterJobId and
            // MasterJobType; its name comes from GetJobNameByDevice.
            FdmDbAutomaticReadJob automaticReadJob = new FdmDbAutomaticReadJob
            {
              Activ = true,
              Device = new FdmDbAutomaticDevice(device),
              Name = GetJobNameByDevice(device), 
              Id = -1, 
              MasterJobId = JobBase.Id, 
              MasterJobType = JobBase.Typ
            };

            // The controller receives the start time, this firing's UTC time, DateTime.MaxValue
            // and the previous firing time; the last argument is false for the helper read job and
            // true for the job's own firing below.
            FdmAutomaticServiceController.Instance.OnQuartzJobTriggerEventReceived(automaticReadJob, 
              StartTime, now, DateTime.MaxValue, LastFireTime, false);
          } 

          FdmAutomaticServiceController.Instance.OnQuartzJobTriggerEventReceived(this.JobBase,
            StartTime, now, DateTime.MaxValue, this.LastFireTime, true);
        }//try
        catch (Exception exception)  
        {
          logger.Error("FdmCustomTriggerJob.Execute Error. Message: " + exception.Message);
        }
        finally
        {
          // Set in finally, so a failed firing still becomes the previous firing time passed on
          // the next Execute.
          LastFireTime = now;
        }  

      }//Execute

      #endregion

      #region private

      /// <summary>
      /// Template jobs look up configurations by template id, device jobs by device id; any other
      /// job type yields an empty list.
      /// </summary>
      private List<FdmAutomaticConfigurartion> GetDeviceConfigurations()
      {
        if (JobBase is FdmDbAutomaticTemplateJobBase)
        {
          return DbAdapter.GetDeviceConfigurationsFromTemplate(((FdmDbAutomaticTemplateJobBase)JobBase).Template.Id);
        }// if
        else if (JobBase is FdmDbAutomaticDeviceJobBase)
        {
          return DbAdapter.GetDeviceConfigurationsFromDevice((JobBase as FdmDbAutomaticDeviceJobBase).Device.Id);
        }// if

        return new List<FdmAutomaticConfigurartion>();
      }//GetDeviceConfigurations

      private string GetJobNameByDevice(Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IDevice device)
      {
        if (device == null || device.CommunicationSetting == null)
        {
          return Guid.NewGuid().ToString();
        }//if

        if (string.IsNullOrEmpty(device.SerialNumber) || string.IsNullOrEmpty(device.CommunicationSetting.EthernetServerAddress))
        {
          return Guid.NewGuid().ToString();
        }//if

        return device.SerialNumber + device.CommunicationSetting.EthernetServerAddress;
      }//GetJobNameByDevice

      /// <summary>
      /// Uses the same template-or-device split as GetDeviceConfigurations, returning batches
      /// instead, and an empty list for other job types.
      /// </summary>
      private List<IBatch> GetAutomaticJobBatches()
      {
        if (JobBase is FdmDbAutomaticTemplateJobBase)
        {
          return DbAdapter.GetAllBatchesFromTemplate((JobBase as FdmDbAutomaticTemplateJobBase).Template.Id);
        }// if
        else if (JobBase is FdmDbAutomaticDeviceJobBase)
        {
          return DbAdapter.GetAllBatchesFromDevice((JobBase as FdmDbAutomaticDeviceJobBase).Device.Id);
        }// if

        return new List<IBatch>();
      }//GetAutomaticJobBatches

      private bool IsExecutable(Device device)
      {
        if (device == null) return false;
        return true;
      }//IsEecutable

      #endregion

    }//FdmCustomTrigger

    /// <summary>
    /// Pairs a trigger with the devices resolved when it was scheduled; CurrentDevice is set only
    /// while an event is dispatched and is cleared after the trigger runs.
    /// </summary>
    private class FdmDeviceTriggerMapper
    {
        public List<Device> Devices { get; set; }

        public FdmCustomTrigger Trigger { get; set; }

        public Device CurrentDevice { get; set; }
    }

    #endregion

    #region private member

    private readonly EventLogger logger = EventLogger.GetLogger(Settings.Default.Logger);

    /// <summary>
    /// Keyed by GetKey, which uses the job name alone; the group only has to be non-empty, so jobs
    /// with equal names in different groups map to the same entry.
    /// </summary>
    private readonly Dictionary<string, FdmDeviceTriggerMapper> deviceTriggerList =
    new Dictionary<string,FdmDeviceTriggerMapper>();
    
    #endregion

    #region C'tor

    public FdmAutomaticCustomScheduler(FdmDatabaseAdapter dbAdapter)
    {
      Initialize(dbAdapter);
    }//C'tor

    ~FdmAutomaticCustomScheduler()
    {
      Dispose();
    }//D'tor

    #endregion

    #region property

    public FdmDatabaseAdapter DbAdapter { get; private set; }

    /// <summary>
    /// Created in Initialize on the port read from the database; Release stops it and sets it to
    /// null.
    /// </summary>
    private RecorderPortListener RecorderPortListener { get; set; }

    #endregion

    #region Event handler

    /// <summary>
    /// Callback passed to RecorderPortListener.Start. Synchronized locks on the scheduler, so event
    /// dispatch cannot interleave with ScheduleJob, UnScheduleJob or Release.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    private void OnAfterBatchStateChanged(object sender, DevicePortEventArgs e)
    {
      try
      {
        if (e.Message == null)
        {
          logger.Error( "FdmCustomTriggerJob.OnAfterBatchStateChanged Error occurred. Message: " + e.Error);
          return;
        }


        logger.Info("OnAfterBatchStateChanged. Receive batch stopped callback. Time: {0}",
          DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
        
        // The message must have at least three fields separated by ';', and the second one is the
        // serial number. Example: "a;SN42;b" selects devices with serial "SN42".
        string[] splits = e.Message.Split(';');
        if (splits.Length < 3)
        {
          logger.Error("FdmCustomTriggerJob.OnAfterBatchStateChanged Error occurred. Message: " + e.Error);
          return;
        }//if

        if (string.IsNullOrEmpty(splits[1]))
        {
          logger.Error("FdmCustomTriggerJob.OnAfterBatchStateChanged No Serial Number Available. ");
          return;
        }

        List<FdmDeviceTriggerMapper> executingJobList = new List<FdmDeviceTriggerMapper>();

        foreach (KeyValuePair<string, FdmDeviceTriggerMapper> pair in deviceTriggerList)
        {
          List<Device> devices = pair.Value.Devices;
          // Serial numbers are compared with string.Equals, which is ordinal and case-sensitive.
          List<Device> executableDevices = devices.FindAll(i => i.SerialNumber.Equals(splits[1]));

          if (executableDevices.Count == 0) continue;

          // If one job holds several devices with the same serial, the one with the highest
          // DatabaseId wins; ids 4 and 9 give the device with id 9.
          Device device = executableDevices[0];
          for (int i = 1; i < executableDevices.Count; i++)
          {
            if (executableDevices[i].DatabaseId > device.DatabaseId)
            {
              device = executableDevices[i];
            }//if
          }//for

          pair.Value.CurrentDevice = device;
          executingJobList.Add(pair.Value);
        }//for

        if (executingJobList.Count <= 0)
        {
          logger.Error("FdmCustomTriggerJob.OnAfterBatchStateChanged. No device found for the serial number: " + splits[1]);
          return;
        }

        // Mix jobs go ahead of all others, so a Mix job, if any matched, is the one that may
        // receive the readout flag.
        executingJobList.Sort(SortExecutingJobs);

        // Only the first job in sorted order can get true, and only if it is not a read job
        // itself; every later job gets false, so one event adds at most one extra device read.
        bool isDeviceReadoutNecessary = true;
        for (int i = 0; i < executingJobList.Count; i++)
        {
          if ((executingJobList[i].Trigger.JobBase as FdmDbAutomaticReadJob) != null)
          {
            isDeviceReadoutNecessary = false;
          }

          // Execution should be sorted, so mix jobs are the first jobs which are executed
          executingJobList[i].Trigger.Execute(executingJobList[i].CurrentDevice, isDeviceReadoutNecessary);
          // CurrentDevice only lives for this dispatch.
          executingJobList[i].CurrentDevice = null;
          isDeviceReadoutNecessary = false;
        }
      }
      catch (Exception ex)
      {
        logger.Error("FdmAutomaticCustomScheduler.OnAfterBatchStateChanged Error. Message: {0}", ex.Message);
      }//try-catch
    }//OnAfterBatchStateChanged

    #endregion

    #region private

    /// <summary>
    /// Comparison for List.Sort that places Mix jobs before non-Mix jobs and treats two Mix jobs as
    /// equal.
    /// </summary>
    private int SortExecutingJobs(FdmDeviceTriggerMapper first, 
    FdmDeviceTriggerMapper second)
    {
      if (first == null || second == null || ReferenceEquals(first, second))
      {
         return 0;
      }//if

      if (first.Trigger.JobBase.Typ == JobTypeKeys.Mix && second.Trigger.JobBase.Typ != JobTypeKeys.Mix)
      {
        return -1;
      }//if

      if (first.Trigger.JobBase.Typ != JobTypeKeys.Mix && second.Trigger.JobBase.Typ == JobTypeKeys.Mix)
      {
        return 1;
      }//if

      if (first.Trigger.JobBase.Typ == JobTypeKeys.Mix && second.Trigger.JobBase.Typ == JobTypeKeys.Mix)
      {
        return 0;
      }//if

      return -1;

    }//SortExecutingJobs

    [MethodImpl(MethodImplOptions.Synchronized)]
    private void Initialize(FdmDatabaseAdapter dbAdapter)
    {
      // Runs once: a listener already present means the scheduler is initialized.
      if (RecorderPortListener != null) return;
      
      DbAdapter = dbAdapter;
      // The listening port is read from the database only here, so a changed port setting is not
      // picked up by this instance.
      RecorderPortListener = new RecorderPortListener(DbAdapter.GetConfiguredBatchReadoutPort());
    }//Initialize

    [MethodImpl(MethodImplOptions.Synchronized)]
    private void Release()
    {
      if (RecorderPortListener == null) return;

      // Stopping the listener and clearing the trigger list together leave no job registered and
      // no events arriving.
      RecorderPortListener.Stop();
      RecorderPortListener = null;

      deviceTriggerList.Clear();
    }//Release

    /// <summary>
    /// Reads the job settings stored under "AutomaticJobSettingsKey". A device job yields at most
    /// one device and a template job one per template data entry. Devices that are missing or fail
    /// IsDeviceValid are dropped, and other job types yield an empty list.
    /// </summary>
    private List<Device> GetDevices(JobDetail jobDetail)
    {
      List<Device> devices = new List<Device>();
      if (jobDetail == null) return devices;

      FdmDbAutomaticJobBase jobBase = jobDetail.JobDataMap["AutomaticJobSettingsKey"] as FdmDbAutomaticJobBase;
      if (jobBase == null) return devices;

      if (jobBase is FdmDbAutomaticDeviceJobBase)
      {
        Device device = DbAdapter.GetDevice(((FdmDbAutomaticDeviceJobBase)jobBase).Device.Id) as Device;
        if (device != null &&
            IsDeviceValid(device))
        {
          devices.Add(device);
        }//if
      }//if
      else if (jobBase is FdmDbAutomaticTemplateJobBase)
      {
        IVisualizationTemplate template = DbAdapter.GetTemplate(((FdmDbAutomaticTemplateJobBase)jobBase).Template.Id);
        if (template == null) return devices;

        foreach (ITemplateData templateData in template.TemplateData)
        {
          Device device = DbAdapter.GetDevice(templateData.DeviceDatabaseId) as Device;
          if (device != null &&
              IsDeviceValid(device))
          {
            devices.Add(device);
          } // if
        }
      }//else if

      return devices;
    }//GetDevices

    /// <summary>
    /// Accepts only Evvavex or Evvavex_Recorder devices reached over Ethernet or PocketPC that have
    /// an Ethernet port set.
    /// </summary>
    private bool IsDeviceValid(Device device)
    {
      if ((device != null) && (device.CommunicationSetting != null))
      {
        if (device.CommunicationSetting.DeviceCommunicationType == DeviceCommunicationType.Evvavex ||
          device.CommunicationSetting.DeviceCommunicationType == DeviceCommunicationType.Evvavex_Recorder)
        {
          if (device.CommunicationSetting.CommunicationType == OnlineCommunicationType.Ethernet ||
          device.CommunicationSetting.CommunicationType == OnlineCommunicationType.PocketPC)
          {
            return device.CommunicationSetting.EthernetPort != null;
          }//if
        }//if
      }//if

      return false;
    }//IsDeviceValid

    #endregion

    #region Helper member

    /// <summary>
    /// Returns the name when both parts are non-empty, else the empty string; the group is checked
    /// but never becomes part of the key.
    /// </summary>
    private string GetKey(string name, string group)
    {
      if (String.IsNullOrEmpty(name) || String.IsNullOrEmpty(group))
      {
        return String.Empty;
      }//if

      return name;
    }//GetKey

    private string GetKey(JobDetail detail)
    {
      if (detail != null)
      {
        return GetKey(detail.Name, detail.Group);
      }//if

      return string.Empty;
    }//GetKey

    /// <summary>
    /// Returns null when the job is already registered, otherwise a new trigger built from the
    /// detail's name, group, stored settings and data map.
    /// </summary>
    private FdmCustomTrigger GetTrigger(JobDetail jobDetail)
    {
      if (ExistsTrigger(jobDetail))
      {
        return null;
      }//if

      return new FdmCustomTrigger(
        jobDetail.Name,
        jobDetail.Group,
        jobDetail.JobDataMap["AutomaticJobSettingsKey"] as FdmDbAutomaticJobBase, 
        jobDetail.JobDataMap, 
        IsAdditionalExtern(jobDetail),
        DbAdapter);
    }//GetTrigger

    private bool RemoveTrigger(string name, string group)
    {
      if (!ExistsTrigger(name, group))
      {
          return false;
      }//if

      return deviceTriggerList.Remove(GetKey(name, group));
    }//RemoveTrigger

    private bool ExistsTrigger(string name, string group)
    {
      if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(group))
      {
        return false;
      }//if

      return deviceTriggerList.ContainsKey(GetKey(name, group));
    }//ExistsTrigger

    private bool ExistsTrigger(JobDetail jobDetail)
    {
      return (jobDetail != null && ExistsTrigger(jobDetail.Name, jobDetail.Group));
    }//ExistsTrigger

    private bool ExistsAnyTrigger()
    {
        return deviceTriggerList != null && deviceTriggerList.Count > 0;
    }

    #endregion

    #region public member

    public void Dispose()
    {
      Release();
    }//Dispose

    /// <summary>
    /// True only for an active read job flagged IsAdditionalExtern; such triggers are left out of
    /// GetTriggerSettings.
    /// </summary>
    public bool IsAdditionalExtern(JobDetail jobDetail)
    {
      if (jobDetail == null ||!jobDetail.JobDataMap.Contains("AutomaticJobSettingsKey")) return false;

      FdmDbAutomaticReadJob readJob = jobDetail.JobDataMap["AutomaticJobSettingsKey"] as FdmDbAutomaticReadJob;
      if (readJob == null) return false;

      return readJob.Activ && readJob.IsAdditionalExtern;
    }

    public bool IsAdditionalExtern(string name, string group)
    {
      if (!ExistsTrigger(name, group))
      {
          return false;
      }//if

      return deviceTriggerList[GetKey(name,group)].Trigger.IsAdditionalExtern;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsJob(string name, string group)
    {
      return ExistsTrigger(name, group);
    }

    /// <summary>
    /// Returns null when the job is already registered, has no valid devices or gets no trigger;
    /// otherwise it registers the job and returns DateTime.MaxValue.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public DateTime? ScheduleJob(JobDetail jobDetail)
    {
      if (ExistsTrigger(jobDetail))
      {
        return null;
      }//if

      List<Device> devices = GetDevices(jobDetail);
      if (devices == null || devices.Count <= 0)
      {
        return null;
      }//if

      FdmCustomTrigger fdmCustomTrigger = GetTrigger(jobDetail);
      if (fdmCustomTrigger == null)
      {
          return null;
      }//if

      deviceTriggerList.Add(GetKey(jobDetail), new FdmDeviceTriggerMapper {
        Devices = devices, Trigger = fdmCustomTrigger });

      List<string> deviceIdents = new List<string>();
      devices.ForEach((Device d) => { deviceIdents.Add(d.SerialNumber); });

      // Start is handed the callback on every scheduling call, and then the new serial numbers
      // join the listened set.
      RecorderPortListener.Start(OnAfterBatchStateChanged);
      RecorderPortListener.Add(deviceIdents);

      return DateTime.MaxValue; //As the automatic job is based on trigger we have fire times defined in the trigger settings not in the quartz schedule
    }//ScheduleJob

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool UnScheduleJob(string name, string group)
    {
      if (!ExistsTrigger(name, group))
      {
          return false;
      }//if

      FdmDeviceTriggerMapper mapper = deviceTriggerList[GetKey(name, group)];
      bool result = true;

      List<string> deviceIdents = new List<string>();
      mapper.Devices.ForEach((Device d) => { deviceIdents.Add(d.SerialNumber); });
      // The job's serial numbers leave the listener before the entry itself is dropped from the
      // dictionary.
      RecorderPortListener.Remove(deviceIdents);

      // result stays true unless the dictionary removal fails; the listener keeps running even
      // when the last job is removed.
      if (!RemoveTrigger(name, group))
      {
          result = false;
      }//if

      return result;
    }//UnScheduleJob

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<JobTriggerSettings> GetTriggerSettings()
    {
      List<JobTriggerSettings> jobTriggerSettingsList = new List<JobTriggerSettings>();
      foreach (KeyValuePair<string, FdmDeviceTriggerMapper> pair in deviceTriggerList)
      {
        // Additional extern triggers are skipped; the reported next and previous fire times are
        // DateTime.MaxValue because the trigger never changes them.
        if (!pair.Value.Trigger.IsAdditionalExtern)
        {
          jobTriggerSettingsList.Add(new JobTriggerSettings
          {
            GroupName = pair.Value.Trigger.Group,
            JobName = pair.Value.Trigger.Name,
            NextFireTime = pair.Value.Trigger.NextFireTime,
            PreviousFireTime = pair.Value.Trigger.PreviousFireTime,
            StartTime = pair.Value.Trigger.StartTime
          });
        }//if
      }//foreach

      return jobTriggerSettingsList;
    }//GetTriggerSettings

    /// <summary>
    /// Unlike GetTriggerSettings, this also reports additional extern triggers.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public JobTriggerSettings GetTriggerSetting(string name, string group)
    {
      if (!ExistsTrigger(name, group))
      {
          return null;
      }//if

      FdmCustomTrigger trigger = deviceTriggerList[GetKey(name, group)].Trigger;

      return new JobTriggerSettings
      {
        GroupName = trigger.Group,
        JobName = trigger.Name,
        NextFireTime = trigger.NextFireTime,
        PreviousFireTime = trigger.PreviousFireTime,
        StartTime = trigger.StartTime
      };
    }//GetTriggerSetting

    /// <summary>
    /// Returns the value stored under key in the job's data map, or null when the job or the key is
    /// missing.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public object GetJobData(object key, string jobName, string jobGroup)
    {
      if (ExistsTrigger(jobName, jobGroup))
      {
        FdmCustomTrigger trigger = deviceTriggerList[GetKey(jobName, jobGroup)].Trigger;
        if (trigger != null)
        {
          if (trigger.JobMap.Contains(key))
          {
            return trigger.JobMap[key];
          }//if
        }//if
      }//if

      return null;
    }//GetJobData

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Shutdown()
    {
      Release();
    }//Shutdown

    #endregion
  }//FdmAutomaticCustomScheduler
}
