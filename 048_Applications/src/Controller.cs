/*
 * Wires a view, a model and a model adapter together and routes changes between them. The
 * constructor subscribes to events on all three, registers itself as the view's controller, and
 * then runs Initialize. Initialize connects the shared logger to the shared event publisher,
 * writes the startup log entry, and applies the model's language to the current thread. Model
 * property changes update the logger, are passed on to the view, and cause the model to be saved
 * through the adapter.
 */
namespace Jalvirio.Diagramer.Application
{
  using System;
  using System.Threading;
  using Jalvirio.Diagramer.Common;
  using Jalvirio.Diagramer.Interfaces;
  using Jalvirio.Diagramer.Resources;

  public class Controller : IController
  {
    private ITarget target;
    private MessageLogger fileLogger;

    public Controller(IView view, IModel model, IModelAdapter modelAdapter)
    {
      this.ModelAdapter = modelAdapter;
      this.ModelAdapter.OnModelSettingsChanged += new EventHandler<ModelChangedEvtArgs>(this.OnModelSettingsChanged);

      this.Model = model;
      this.Model.OnModelChangeEvent += new EventHandler<ModelEventArgs>(this.OnViewModelChangeEvent);

      this.View = view;
      this.View.Controller = this;
      this.View.OnViewChangedEvent += new EventHandler<ViewEventArgs>(this.OnViewChangedEvent);

      // Initialize runs last so that Model, View and ModelAdapter are all assigned before it reads
      // the model's log and language settings.
      this.Initialize();
    }

    private Jalvirio.Diagramer.Common.EventHandler Publisher { get; set; }
    public IModel Model { get; private set; }
    public ITarget Target
    {
      get { return this.target; }
      set
      {
        if(this.target != null)
        {
          // Removing with a new delegate instance still works because delegate removal matches by
          // target object and method, so the previous target stops calling this controller.
          this.target.OnTargetSettingsChangeEvent -= new EventHandler<TargetChangeEventArgs>(this.OnTargetSettingsChangeEvent);
        }

        this.target = value;

        if(this.target != null)
        {
          this.target.OnTargetSettingsChangeEvent += new EventHandler<TargetChangeEventArgs>(this.OnTargetSettingsChangeEvent);
        }
      }
    }
    public IView View { get; private set; }
    public IModelAdapter ModelAdapter { get; private set; }

    private void Initialize()
    {
      try
      {
        this.Publisher = Jalvirio.Diagramer.Common.EventHandler.Instance;

        this.fileLogger = MessageLogger.GetInstance(this.Model.LogPath, this.Model.LogLevel);
        // From here on, every message published through the shared publisher reaches the file
        // logger, including the messages published later in Initialize.
        this.Publisher.OnEventReceived += new EventHandler<MessageHandlerEventArgs>(this.fileLogger.OnMessageReceived);

        if(this.Model != null && this.Model.IsLogging == true)
        {
          this.fileLogger.WriteInitLogEntry();

          var fileSize = this.fileLogger.GetLogFileSize();
          // An oversized log only raises a warning; for example, a limit of 1000 and a file size
          // of 1500 publish one warning that carries both values.
          if(fileSize > this.Model.MaxLogFileSize)
          {
            this.Publisher.Publish(this, Strings.ApplicationMaxLogFileSizeOverflow, PublishLevels.Warning, this.Model.MaxLogFileSize, fileSize);
          }
        }

        // Formatting and UI resource lookup on this thread follow the model's language, while
        // other threads keep their own culture.
        Thread.CurrentThread.CurrentCulture = this.Model.Language;
        Thread.CurrentThread.CurrentUICulture = this.Model.Language;
        this.Publisher.Publish(this, Strings.ApplicationInitLanguageOk, ErrorCodes.Ok, PublishLevels.Debug, this.Model.XmlLanguage);
        this.Publisher.Publish(this, Strings.ApplicationInitControllerOk, ErrorCodes.Ok);
      }
      catch(Exception e)
      {
        // Any failure during setup is published as an error instead of being thrown, so
        // construction still completes.
        this.Publisher.Publish(this, e, Strings.ApplicationInitControllerError, ErrorCodes.Error);
      }
    }

    private void OnModelSettingsChanged(object sender, ModelChangedEvtArgs e)
    {
      // Adapter settings changes are only passed on to the view; nothing is saved here.
      this.View.OnStorageSettingsChangedEvent();
    }

    /// <summary>
    /// Handles model change events: updates the logger, notifies the view and saves the model.
    /// </summary>
    /// <param name="sender">Original sender of event.</param>
    /// <param name="e">Parameters for event.</param>
    private void OnViewModelChangeEvent(object sender, ModelEventArgs e)
    {
      // Only the three logging keys change the logger, and each cast expects the value's matching
      // type, so a value of another type throws InvalidCastException. Every key still reaches the
      // view and triggers a save.
      switch(e.Key)
      {
        case ModelPropertyKeys.IsLogging:
          MessageLogger.Instance.IsEnabled = (bool)e.Value;
          break;
        case ModelPropertyKeys.LogMessageType:
          MessageLogger.Instance.LogLevel = (LogLevels)e.Value;
          break;
        case ModelPropertyKeys.MaxLogFileSize:
          MessageLogger.Instance.MaxLogSize = (long)e.Value;
          break;
      }

      this.View.OnSettingsChangedEvent(sender, e);

      if(this.ModelAdapter != null)
      {
        // Each single property change writes the whole model through the adapter.
        this.ModelAdapter.Save<IModel>(this.Model);
      }
    }

    private void OnViewChangedEvent(object sender, ViewEventArgs e)
    {
    }

    private void OnTargetSettingsChangeEvent(object sender, TargetChangeEventArgs e)
    {
    }
  }
}
