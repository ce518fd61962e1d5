using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Threading;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Shared.Logging;
using System.Xml.Serialization;
using System.Xml;

namespace Jalvirio.Fdm.Automatic.WindowsService
{
  [XmlRoot("FdmAutomaticModelSettings", IsNullable = false)]
  [XmlInclude(typeof(FdmDbAutomaticBinaryExportJob))]
  [XmlInclude(typeof(FdmDbAutomaticReadJob))]
  [XmlInclude(typeof(FdmDbAutomaticPrintJob))]
  [XmlInclude(typeof(FdmDbAutomaticExcelExportJob))]
  [XmlInclude(typeof(FdmDbAutomaticTimeSynchronizeJob))]
  [XmlInclude(typeof(FdmDbAutomaticDeleteValuesJob))]
  public class FdmAutomaticModelSettings
  {
    public FdmAutomaticModelSettings()
    {
      Jobs = new List<FdmDbAutomaticJobBase>();
      Version = "1.0.0.0";
    }

    [XmlElement("Version")]
    public string Version { get; set; }

    [XmlElement("Logging")]
    public bool IsLogging { get; set; }

    [XmlElement("AutomaticHostState")]
    public FdmDbAutomaticHostState State { get; set; }

    [XmlArray("Automatic")]
    [XmlArrayItem("PdfExportJob", typeof(FdmDbAutomaticPdfExportJob))]
    [XmlArrayItem("TimeSynchronizeJob", typeof(FdmDbAutomaticTimeSynchronizeJob))]
    [XmlArrayItem("DeleteValuesJob", typeof(FdmDbAutomaticDeleteValuesJob))]
    [XmlArrayItem("ReadValuesJob", typeof(FdmDbAutomaticReadJob))]
    [XmlArrayItem("PrintTemplateJob", typeof(FdmDbAutomaticPrintJob))]
    [XmlArrayItem("ExcelExportJob", typeof(FdmDbAutomaticExcelExportJob))]
    [XmlArrayItem("BinaryExportJob", typeof(FdmDbAutomaticBinaryExportJob))]
    [XmlArrayItem("CertificationExportJob", typeof(FdmDbAutomaticCertificationExportJob))]
    [XmlArrayItem("WebExportJob", typeof(FdmDbAutomaticWebExportJob))]
    public List<FdmDbAutomaticJobBase> Jobs { get; set; }
  }

  /// <summary>
  /// The core automatic service interface.
  /// Begins automatic jobs on a given time range basis.
  /// </summary>
  public sealed class FdmAutomaticServiceModel : IDisposable
  {
    #region class members

    private OnAutomaticJobChangedDelegate jobChangedHandler;

    private readonly EventLogger logger = EventLogger.GetLogger(Settings.Default.Logger);
    private const int DbMonitorTimeout = 10000;
    private const string FdmFileName = "AutomaticJobModelSettings.xml";

    private FdmAutomaticModelSettings modelSettings;
    private FdmDatabaseAdapter dbAdapter;
    private Thread updateThread;
    private FdmDbAutomaticHostState automaticState;
    private List<FdmDbAutomaticJobBase> automaticJobs;
    private bool abortUpdateThread;
    private bool isDisposed;

    #endregion

    #region events

    public event OnAutomaticJobChangedDelegate JobChangedEvent
    {
      add
      {
        var current = this.jobChangedHandler;
        OnAutomaticJobChangedDelegate previous;
        do
        {
          previous = current;
          var combined = (OnAutomaticJobChangedDelegate) Delegate.Combine(previous, value);
          current = Interlocked.CompareExchange(ref this.jobChangedHandler, combined, previous);
        } while (current != previous);
      }
      remove
      {
        var current = this.jobChangedHandler;
        OnAutomaticJobChangedDelegate previous;
        do
        {
          previous = current;
          var reduced = (OnAutomaticJobChangedDelegate)Delegate.Remove(previous, value);
          current = Interlocked.CompareExchange(ref this.jobChangedHandler, reduced, previous);
        } while (current != previous);
      }
    }

    #endregion

    #region constructor/destructor

    public FdmAutomaticServiceModel(FdmDatabaseAdapter databaseAdapter, OnAutomaticJobChangedDelegate jobChangeEvent)
    {
      if (databaseAdapter == null)
      {
        throw logger.Fatal(new ArgumentException("FdmAutomaticJobModel Invalid Arguments!"));
      }

      JobChangedEvent += jobChangeEvent;
      dbAdapter = databaseAdapter;
      modelSettings = Deserialize();

      updateThread = new Thread(Update)
        {
          CurrentCulture = Thread.CurrentThread.CurrentCulture,
          CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
          IsBackground = true
        };
      updateThread.Start();
    }

    ~FdmAutomaticServiceModel()
    {
      this.Dispose();
    }

    #endregion

    #region public members

    /// <summary>
    /// Returns the enabled state of the logging
    /// </summary>
    public bool IsLogging
    {
      get 
      {
        return modelSettings != null && modelSettings.IsLogging;
      }
    }

    /// <summary>
    /// Returns the web export status of the service.
    /// </summary>
    public bool IsWebExportActiv
    {
      get
      {
        bool webExportActiv;

        lock (this)
        {
          var state = automaticState ?? GetAutomaticHostState();
          webExportActiv = state != null && state.IsWebExportActiv;
        }
        return webExportActiv;
      }
    }

    /// <summary>
    /// Returns the zertifcation status of the service.
    /// </summary>
    public bool ICertificationExportActiv
    {
      get
      {
        bool zertificationExportActiv;

        lock (this)
        {
          var state = automaticState ?? GetAutomaticHostState();
          zertificationExportActiv = state != null && state.IsCertificationExportActiv;
        }
        return zertificationExportActiv;
      }
    }

    /// <summary>
    /// Returns the active state of the service.
    /// </summary>
    public bool IsServiceActiv
    {
      get
      {
        bool serviceActiv;

        lock (this)
        {
          var state = automaticState ?? GetAutomaticHostState();
          serviceActiv = state != null && state.IsServiceActiv;
        }
        return serviceActiv;
      }
    }

    /// <summary>
    /// Returns the activ state of the print template service part.
    /// </summary>
    public bool IsPrintTemplate
    {
      get
      {
        bool printTemplateActiv;

        lock (this)
        {
          var state = automaticState ?? GetAutomaticHostState();
          printTemplateActiv = state != null && state.IsPrintTemplateActiv;
        }
        return printTemplateActiv;
      }
    }

    /// <summary>
    /// Returns the activ state of the pdf export service part.
    /// </summary>
    public bool IsPdfExport
    {
      get
      {
        bool pdfExportActiv;

        lock (this)
        {
          var state = automaticState ?? GetAutomaticHostState();
          pdfExportActiv = state != null && state.IsPdfExportActiv;
        }
        return pdfExportActiv;
      }
    }

    /// <summary>
    /// Returns the activ state of the binary export service part.
    /// </summary>
    public bool IsBinaryExport
    {
      get
      {
        bool binaryExportActiv;

        lock (this)
        {
          var state = automaticState ?? GetAutomaticHostState();
          binaryExportActiv = state != null && state.IsBinaryExportActiv;
        }
        return binaryExportActiv;
      }
    }

    /// <summary>
    /// Returns the activ state of the excel export service part.
    /// </summary>
    public bool IsExcelExport
    {
      get
      {
        bool excelExportActiv;

        lock (this)
        {
          var state = automaticState ?? GetAutomaticHostState();
          excelExportActiv = state != null && state.IsExcelExportActiv;
        }
        return excelExportActiv;
      }
    }

    /// <summary>
    /// Returns the activ state of the read values service part.
    /// </summary>
    public bool IsReadValues
    {
      get
      {
        bool readValuesActiv;

        lock (this)
        {
          var state = automaticState ?? GetAutomaticHostState();
          readValuesActiv = state != null && state.IsReadValuesActiv;
        }
        return readValuesActiv;
      }
    }

    /// <summary>
    /// Returns the activ state of the synchronize time service part.
    /// </summary>
    public bool IsTimeSynchronize
    {
      get
      {
        bool timeSynchronizeActiv;

        lock (this)
        {
          var state = automaticState ?? GetAutomaticHostState();
          timeSynchronizeActiv = state != null && state.IsTimeSynchronizeActiv;
        }
        return timeSynchronizeActiv;
      }
    }

    /// <summary>
    /// Returns the activ state of the delete values service part.
    /// </summary>
    public bool IsDeleteValues
    {
      get
      {
        bool deleteValuesActiv;

        lock (this)
        {
          var state = automaticState ?? GetAutomaticHostState();
          deleteValuesActiv = state != null && state.IsDeleteValuesActiv;
        }
        return deleteValuesActiv;
      }
    }

    #endregion

    #region model based serializer/deserializer

    /// <summary>
    /// Serializes the jobs and states...
    /// </summary>
    private void Serialize()
    {
      try
      {
        if (File.Exists(BackupFile))
        {
          File.Delete(BackupFile);
        }

        bool isLogging = modelSettings != null && modelSettings.IsLogging;
        var serializer = new XmlSerializer(typeof(FdmAutomaticModelSettings));
        using (XmlWriter xmlWriter = XmlWriter.Create(BackupFile))
        {
          serializer.Serialize(xmlWriter, new FdmAutomaticModelSettings { Jobs = automaticJobs, State = automaticState, IsLogging = isLogging });
          xmlWriter.Close();
        }
      }
      catch (System.Exception ex)
      {
        logger.Error(ex, "FdmAutomaticJobModel.Serialize can't serialize the model! Exception");
      }
    }

    /// <summary>
    /// Deserializes the jobs and state...
    /// </summary>
    private FdmAutomaticModelSettings Deserialize()
    {
      try
      {
        string fileName = BackupFile;
        if (!File.Exists(fileName))
        {
          logger.Info("FdmAutomaticJobModel.Deserialize backup file doesn't exists!");
          return null;
        }

        var serializer = new XmlSerializer(typeof(FdmAutomaticModelSettings));
        using (var fs = new FileStream(fileName, FileMode.Open))
        {
          var jobs = serializer.Deserialize(fs) as FdmAutomaticModelSettings;
          if (jobs == null)
          {
            logger.Error("FdmAutomaticJobModel.Deserialize Can't deserialize the file.");
            return null;
          }
          return jobs;
        }
      }
      catch (Exception ex)
      {
        logger.Error(ex, "FdmAutomaticJobModel.Deserialize can't deserialize the model!");
        return null;
      }
    }

    private string BackupFile
    {
      get
      {
        string basePath = FdmAutomaticServiceController.Instance.LogPath;
        if (!Directory.Exists(basePath))
        {
          logger.Fatal(new Exception("FdmAutomaticJobModel.BackupPath doesn't exists!"));
        }
        return Path.Combine(basePath, FdmFileName);
      }
    }

    #endregion

    #region update functions

    /// <summary>
    /// Updates the automatic job model and fires on the automaticJobsCache
    /// </summary>
    private void Update()
    {
      while (!abortUpdateThread)
      {
        bool isCacheChanged = false;
        try
        {
          lock (this)
          {
            if (UpdateAutomaticState())
            {
              isCacheChanged = true;
            }
            if (UpdateAutomaticJobs())
            {
              isCacheChanged = true;
            }
          }
        }
        finally
        {
          //if the cache has changed save settings...
          if (isCacheChanged)
          {
            Serialize();
          }

          Thread.Sleep(DbMonitorTimeout);
        }
      }
    }

    /// <summary>
    /// Binds free automatic jobs...
    /// </summary>
    private bool BindFreeAutomaticJobs()
    {
      lock (this)
      {
        return dbAdapter.BindFreeAutomaticJobs();
      }
    }

    #endregion

    #region udpate state methods

    /// <summary>
    /// Updates the automatic states. 
    /// Compares the local automatic state object with the dbService.
    /// </summary>
    /// <remarks>If the state is not equal, the state will be replaced with the 
    /// current at the database.</remarks>
    private bool UpdateAutomaticState()
    {
      lock (this)
      {
        try
        {
          FdmDbAutomaticHostState monitorState = GetAutomaticHostState();
          if (monitorState == null)
          {
            return false;
          }

          if (automaticState == null || monitorState.CompareTo(automaticState) != 0)
          {
            automaticState = monitorState;
            return true;
          }
        }
        catch (System.Exception ex)
        {
          logger.Error(ex, "Updating automatic state failed.");
        }
        return false;
      }
    }

    #endregion 

    #region update jobs methods

    /// <summary>
    /// Updates the automatic jobs and its settings. Monitors the database for
    /// automatic jobs and updates the cache. 
    /// </summary>
    private bool UpdateAutomaticJobs()
    {
      try
      {
        var monitorJobObjects = GetAutomaticJobs();
        if (monitorJobObjects == null)
        {
          return false;
        }

        var deletedJobs = GetJobsToDelete(monitorJobObjects, automaticJobs);
        var updatedJobs = GetJobsToUpdate(monitorJobObjects, ref deletedJobs, automaticJobs);
        var addedJobs = GetJobsToAdd(monitorJobObjects, automaticJobs);

        if (!UpdateJobCache(deletedJobs, updatedJobs, addedJobs))
        {
          return false;
        }

        FireJobCacheChanged(deletedJobs, addedJobs, updatedJobs);

        return true;
      }
      catch (System.Exception ex)
      {
        logger.Error(ex, "Updating automatic jobs failed.");
      }
      return false;
    }

    /// <summary>
    /// The try get automatic host state from the database adapter.
    /// </summary>
    /// <returns>The State.</returns>
    /// <remarks>If a database is not connected and the FdmAutomaticJobModel has a valid state value... it will be return... 
    /// If the database is not connected and has no state, it creates a new one. 
    /// If the database is connected, it fires to the database for values.</remarks>
    private FdmDbAutomaticHostState GetAutomaticHostState()
    {
      if (automaticState != null && !dbAdapter.IsConnected)
      {
        return automaticState;
      }

      if (dbAdapter.IsConnected)
      {
        return dbAdapter.GetAutomaticHostState();
      }

      if (automaticState == null && modelSettings != null)
      {
        return modelSettings.State;
      }

      return new FdmDbAutomaticHostState(
        true,      // Activ
        false,     // PrintTemplate Activ
        false,     // PdfExport Activ
        false,     // BinaryExport Activ
        false,     // ExcelExport Activ
        false,     // ReadValue Activ
        false,     // DeleteValues Activ
        false,     // TimeSynchronize Activ 
        false,     // WebExport Activ
        false,     // ZertificationExport Activ
        false,     // MultiTemplatePdfExport Activ
        System.Environment.MachineName, 0);
    }

    /// <summary>
    /// Try get automatic jobs from the dataAdapter. 
    /// If there is no jobs returned, but the automaticJobsCache has jobs, 
    /// the automaticJobsCache will be returned.
    /// If there is jobs found, the filtered automaticJobsCache will be returned.
    /// </summary>
    private List<FdmDbAutomaticJobBase> GetAutomaticJobs()
    {
      if (automaticJobs != null && !dbAdapter.IsConnected)
      {
        return null;
      }

      if (automaticJobs == null && !dbAdapter.IsConnected)
      {
        return modelSettings != null ? modelSettings.Jobs.GetByState(
          modelSettings.State.IsBinaryExportActiv, 
          modelSettings.State.IsExcelExportActiv, 
          modelSettings.State.IsReadValuesActiv, 
          modelSettings.State.IsDeleteValuesActiv, 
          modelSettings.State.IsTimeSynchronizeActiv, 
          modelSettings.State.IsPrintTemplateActiv, 
          automaticState.IsPdfExportActiv,
          automaticState.IsWebExportActiv,
          automaticState.IsCertificationExportActiv,
          automaticState.IsMultiTemplatePdfExportActiv) : null;
      }

      if (automaticState == null)
      {
        return null;
      }

      return dbAdapter.GetAllAutomaticJobs().GetByState(
        automaticState.IsBinaryExportActiv,
        automaticState.IsExcelExportActiv,
        automaticState.IsReadValuesActiv,
        automaticState.IsDeleteValuesActiv,
        automaticState.IsTimeSynchronizeActiv,
        automaticState.IsPrintTemplateActiv,
        automaticState.IsPdfExportActiv,
        automaticState.IsWebExportActiv,
        automaticState.IsCertificationExportActiv,
        automaticState.IsMultiTemplatePdfExportActiv);
    }

    /// <summary>
    /// Returns the updated jobs. 
    /// If one job founded in the cache and hasn't the same version number, it will be updated afterwards. 
    /// Otherwise the job is marked as deleted and will be deleted.
    /// </summary>
    /// <param name="dbAutoJobs">The db.</param>
    /// <param name="deletedJobs">The deleted jobs.</param>
    /// <param name="cachedJobs">The cached jobs.</param>
    /// <returns>List. </returns>
    private List<FdmDbAutomaticJobBase> GetJobsToUpdate(IList<FdmDbAutomaticJobBase> dbAutoJobs, ref List<FdmDbAutomaticJobBase> deletedJobs, List<FdmDbAutomaticJobBase> cachedJobs)
    {
      #region argument validation

      if (dbAutoJobs == null || dbAutoJobs.Count < 0 || cachedJobs == null)
      {
        return null;
      }

      #endregion

      List<FdmDbAutomaticJobBase> updateJobs = new List<FdmDbAutomaticJobBase>();

      for (int i = 0; i < dbAutoJobs.Count; i++)
      {
        int idx = i;

        FdmDbAutomaticJobBase cachedJob = cachedJobs.Find(match => match.GetType() == dbAutoJobs[idx].GetType() && match.Id == dbAutoJobs[idx].Id);
        if (cachedJob != null && cachedJob.CompareTo(dbAutoJobs[idx]) != 0)
        {
          if (dbAutoJobs[idx].Activ)
          {
            updateJobs.Add(dbAutoJobs[idx]);
          }
          else
          {
            if (deletedJobs == null)
            {
              deletedJobs = new List<FdmDbAutomaticJobBase>();
            }

            deletedJobs.Add(dbAutoJobs[idx]);
          }
        }
      }
      return updateJobs;
    }

    /// <summary>
    /// Returns the jobs to delete. Finds the all jobs in the cache which can not be found in the database.
    /// </summary>
    /// <param name="dbAutoJobs">The db.</param>
    /// <param name="cachedJobs">The cached jobs.</param>
    /// <returns>List;.</returns>
    private List<FdmDbAutomaticJobBase> GetJobsToDelete(List<FdmDbAutomaticJobBase> dbAutoJobs, IList<FdmDbAutomaticJobBase> cachedJobs)
    {
      #region argument validation

      if (dbAutoJobs == null || dbAutoJobs.Count < 0 || cachedJobs == null)
      {
        return null;
      }

      #endregion

      List<FdmDbAutomaticJobBase> deletedJobs = new List<FdmDbAutomaticJobBase>();

      for (int i = cachedJobs.Count - 1; i >= 0; i--)
      {
        int idx = i;
        FdmDbAutomaticJobBase job = dbAutoJobs.Find(delegate (FdmDbAutomaticJobBase match) { return match.GetType() == cachedJobs[idx].GetType() && match.Id == cachedJobs[idx].Id; });
        if (job == null || !job.Activ)
        {
          deletedJobs.Add(cachedJobs[i]);
        }
      }
      return deletedJobs;
    }

    /// <summary>
    /// Returns the new jobs. Thats also the jobs, which are marked as actived, but not cached yet.
    /// </summary>
    /// <param name="dbAutoJobs">The db.</param>
    /// <param name="cachedJobs">The cached jobs.</param>
    /// <returns>List;.</returns>
    private List<FdmDbAutomaticJobBase> GetJobsToAdd(IList<FdmDbAutomaticJobBase> dbAutoJobs, List<FdmDbAutomaticJobBase> cachedJobs)
    {
      #region argument validation

      if (dbAutoJobs == null || dbAutoJobs.Count < 0)
      {
        return null;
      }

      #endregion

      List<FdmDbAutomaticJobBase> addedJobs = new List<FdmDbAutomaticJobBase>();

      for (int i = 0; i < dbAutoJobs.Count; i++)
      {
        int idx = i;
        FdmDbAutomaticJobBase job = cachedJobs != null ? cachedJobs.Find(match => match.GetType() == dbAutoJobs[idx].GetType() && match.Id == dbAutoJobs[idx].Id) : null;
        if (job == null && dbAutoJobs[idx].Activ)
        {
          addedJobs.Add(dbAutoJobs[idx]);
        }
      }
      return addedJobs;
    }

    /// <summary>
    /// updates the jobs in the automaticJobsModels job cache.
    /// </summary>
    private bool UpdateJobCache(IList<FdmDbAutomaticJobBase> deletedJobs, IList<FdmDbAutomaticJobBase> updatedJobs, IList<FdmDbAutomaticJobBase> addedJobs)
    {
      bool jobsChanged = false;

      if (automaticJobs == null)
      {
        automaticJobs = new List<FdmDbAutomaticJobBase>();
      }

      //Remove job
      if (deletedJobs != null && deletedJobs.Count > 0)
      {
        jobsChanged = true;

        for (int i = 0; i < deletedJobs.Count; i++)
        {
          automaticJobs.Remove(deletedJobs[i].GetType(), deletedJobs[i].Id);
        }
      }

      //Update job
      if (updatedJobs != null && updatedJobs.Count > 0)
      {
        jobsChanged = true;

        for (int i = 0; i < updatedJobs.Count; i++)
        {
          automaticJobs.Remove(updatedJobs[i].GetType(), updatedJobs[i].Id);
          automaticJobs.Add(updatedJobs[i]);
        }
      }

      //Add job
      if (addedJobs != null && addedJobs.Count > 0)
      {
        jobsChanged = true;

        for (int i = 0; i < addedJobs.Count; i++)
        {
          automaticJobs.Add(addedJobs[i]);
        }
      }

      return jobsChanged;
    }

    #endregion

    #region Event handling

    private void FireJobCacheChanged(List<FdmDbAutomaticJobBase> deletedJobs, List<FdmDbAutomaticJobBase> addedJobs, List<FdmDbAutomaticJobBase> updatedJobs)
    {
      var handlers = this.jobChangedHandler;
      if (handlers != null)
      {
        foreach (OnAutomaticJobChangedDelegate handler in handlers.GetInvocationList())
        {
          handler.BeginInvoke(deletedJobs, addedJobs, updatedJobs, new AsyncCallback(JobChangedCallbackMethod), handler);
        }
      }
    }

    private void JobChangedCallbackMethod(IAsyncResult ar)
    {
      try
      {
        ((OnAutomaticJobChangedDelegate)ar.AsyncState).EndInvoke(ar);
      }
      catch (System.Exception)
      {
      }
    }

    #endregion

    #region Implement IDisposable

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Dispose()
    {
      try
      {
        if (this.isDisposed)
        {
          return;
        }
        this.isDisposed = true;

        Jalvirio.DeviceAccess.Common.EventHelper.RemoveAllEventHandlers(this);
        abortUpdateThread = true;
      }
      catch (System.Exception)
      {
      }
    }

    #endregion
  }
}
