/*
 * Holds the application's saved settings and acts as the observable model that XmlSerializer
 * writes to and reads from an XML file whose root element is AppSettings. Each settable property
 * stores its backing field under its own Monitor lock and then raises OnModelChangeEvent with a
 * ModelPropertyKeys value and the new value, unless notifications are suspended between
 * BeginUpdate and EndUpdate. Update copies selected properties from another IModel and calls a
 * setter only where the values differ, so listeners hear only real changes, and it applies the
 * language last. Clone builds a copy through a private constructor that keeps the same event
 * subscribers. Equals compares the flags, paths, log settings and form geometry, but not the
 * splitter distances, the three Export drawing flags, DocumentHistory or Path.
 */
namespace Jalvirio.Diagramer.Application.Model
{
    using Jalvirio.Diagramer.Common;
    using Jalvirio.Diagramer.Interfaces;

    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Xml.Serialization;

    using EventHandler = Jalvirio.Diagramer.Common.EventHandler;
    using LogLevels = Jalvirio.Diagramer.Interfaces.LogLevels;
    using Strings = Jalvirio.Diagramer.Resources.Strings;

    /// <summary>
    /// Model für die Datenhaltung in einer XML-Datei
    /// </summary>
    [XmlRoot("AppSettings", IsNullable = false)]
    public class ViewModel : IModel, ICloneable, IEquatable<ViewModel>
    {
        /// <summary>
        /// The immutable default form size without taskbar
        /// </summary>
        public static readonly Size DefaultFormSize = new Size(745, 493);

        /// <summary>
        /// The immutable default form position
        /// </summary>
        public static readonly Point DefaultFormPosition = new Point(-1, -1);

        /// <summary>
        /// The immutable default language
        /// </summary>
        public const string DefaultLanguage = "en-US";

        /// <summary>
        /// The immutable default language
        /// </summary>
        public const string DefaultEnLanguage = "en-US";

        /// <summary>
        /// The immutable default language
        /// </summary>
        public const string DefaultDeLanguage = "de-DE";

        /// <summary>
        /// The default max log file size
        /// </summary>
        public const long DefaultMaxLogFileSize = 5000000; // 5 MB

        /// <summary>
        /// The default min log file size
        /// </summary>
        public const long DefaultMinLogFileSize = 100000; // 100 KB

        /// <summary>
        /// Public constant for the history length; DocumentHistory is copied here as is and is not
        /// trimmed to this count by any member of this class.
        /// </summary>
        public const int MaxDocumentHistory = 10;

        /// <summary>
        /// The immutable settings file name
        /// </summary>
        public const string AppSettingsFileName = "Settings.xml";

        /// <summary>
        /// Lock object for BeginUpdate. Like every lock field below, it is a string literal, and
        /// because the runtime interns literals, all ViewModel instances share the same monitor for
        /// a given property, as does any other code that locks an equal literal.
        /// </summary>
        private readonly string IsUpdatingLock = "IsUpdatingLock";

        /// <summary>
        /// The event handler
        /// </summary>
        private readonly EventHandler eventHandler = EventHandler.Instance;

        /// <summary>
        /// Each setter has its own lock string, so writes to different properties never block each
        /// other; only concurrent writes to the same property are serialized, across all instances.
        /// </summary>
        private readonly string DeleteExistingImageFileLock = "DeleteExistingImageFileLock";

        private readonly string ExportFilePathLock = "ExportFilePathLock";

        private readonly string ImportFilePathLock = "ImportFilePathLock";

        private readonly string AutoRefreshLock = "AutoRefreshLock";

        private readonly string IsLoggingLock = "IsLoggingLock";

        private readonly string LogPathLock = "LogPathLock";

        private readonly string FormLocationLock = "FormLocationLock";

        private readonly string FormSizeLock = "FormSizeLock";

        private readonly string MaxLogFileSizeLock = "MaxLogFileSizeLock";

        private readonly string ShowStatusBarViewLock = "ShowStatusBarViewLock";

        private readonly string ShowOuputViewLock = "ShowOuputViewLock";

        private readonly string ShowExitDialogLock = "ShowExitDialogLock";

        private readonly string XmlLanguageLock = "XmlLanguageLock";

        private readonly string XmlLogLevelLock = "XmlLogLevelLock";

        private readonly string SplitterDistanceLock = "SplitterDistanceLock";

        private readonly string SplitterDistanceLock2 = "SplitterDistanceLock2";

        /// <summary>
        /// The locks from here down follow the same pattern as those above, and each one is entered
        /// only in the setter of its matching property.
        /// </summary>
        private readonly string LastDocumentPathLock = "LastDocumentPathLock";
        private readonly string IsAutoRestartAfterLanguageChangeLock = "IsAutoRestartAfterLanguageChangeLock";
        private readonly string OpenIniFileAfterExportLock = "OpenIniFileAfterExportLock";
        private readonly string OpenImageFileAfterExportLock = "OpenImageFileAfterExportLock";
        private readonly string OpenPathAfterExportLock = "OpenPathAfterExportLock";
        private readonly string OpenLastDocumentAtStartupLock = "OpenLastDocumentAtStartupLock";
        private readonly string ShowHiddenExpertTabLock = "ShowHiddenExpertTabLock";
        /// <summary>
        /// ExportGuideLinesLock guards the property spelled ExportGuidelines; the lock names follow
        /// the fields, not the property names.
        /// </summary>
        private readonly string ExportTargetNodesLock = "ExportTargetNodesLock";
        private readonly string ExportGuideLinesLock = "ExportGuideLinesLock";
        private readonly string ExportEmptyBackgroundLock = "ExportEmptyBackgroundLock";

        /// <summary>
        /// The language
        /// </summary>
        private string xmlLanguage = DefaultEnLanguage;

        /// <summary>
        /// The log level
        /// </summary>
        private string xmlLogLevel = LogLevels.Error.ToString();

        /// <summary>
        /// The log path
        /// </summary>
        private string logPath = MessageLogger.Instance.LogFilePath;
        /// <summary>
        /// Import and export folders start as the process working directory at the moment the model
        /// is constructed, so their default depends on where the application was started.
        /// </summary>
        private string exportFilePath = Environment.CurrentDirectory;
        private string importFilePath = Environment.CurrentDirectory;

        /// <summary>
        /// The form size
        /// </summary>
        private Size formSize = DefaultFormSize;

        /// <summary>
        /// The form location
        /// </summary>
        private Point formLocation = DefaultFormPosition;

        /// <summary>
        /// Open the last document at startup
        /// </summary>
        // ReSharper disable once RedundantDefaultMemberInitializer
        private bool openLastDocumentAtStartup = true;

        /// <summary>
        /// Search for refresh
        /// </summary>
        // ReSharper disable once RedundantDefaultMemberInitializer
        private bool isAutoRefresh = true;
        /// <summary>
        /// Off by default; saved under the element RestartAfterLanguageChange rather than under the
        /// property name.
        /// </summary>
        private bool isAutoRestartAfterLanguageChange = false;

        /// <summary>
        /// The is log enabled
        /// </summary>
        private bool isLogging = true;
        /// <summary>
        /// Of the three post-export actions, only opening the folder (openPathAfterExport, below)
        /// defaults to true.
        /// </summary>
        private bool openIniFileAfterExport = false;
        private bool openImageFileAfterExport = false;
        /// <summary>
        /// Backs ShowHiddenExportSettingsTab. The field, its lock and its ModelPropertyKeys value
        /// use the name ShowHiddenExpertTab, while the XML element uses
        /// ShowHiddenExportSettingsTab.
        /// </summary>
        private bool showHiddenExpertTab = false;
        private bool exportTargetNodes = false;
        private bool exportGuideLines = false;
        private bool exportEmptyBackground = false;

        /// <summary>
        /// True from BeginUpdate until EndUpdate; while it is set, FireOnPropertyChanged drops
        /// every event, so setters still store values but listeners hear nothing. As a private
        /// field it is not written to XML, because XmlSerializer handles only public members.
        /// </summary>
        private bool isNotificationLocked;

        /// <summary>
        /// The ui-oberflächen location
        /// </summary>
        private int splitterDistance = -1;
        /// <summary>
        /// Defaults to the working directory at construction, like the import and export paths.
        /// </summary>
        private string lastDocumentPath = Environment.CurrentDirectory;

        /// <summary>
        /// The ui-oberflächen location
        /// </summary>
        private int splitterDistance2 = -1;

        /// <summary>
        /// The log file size
        /// </summary>
        private long maxLogFileSize = DefaultMaxLogFileSize;

        /// <summary>
        /// The is image file deletion enabled
        /// </summary>
        private bool deleteExistingImageFile = true;

        /// <summary>
        /// Show the status bar
        /// </summary>
        // ReSharper disable once RedundantDefaultMemberInitializer
        private bool showStatusBarView = true;

        /// <summary>
        /// Unlike the other two post-export flags, this one starts as true.
        /// </summary>
        private bool openPathAfterExport = true;

        /// <summary>
        /// Show the output bar
        /// </summary>
        private bool showOuputView = false;

        /// <summary>
        /// Show the dialog for exiting
        /// </summary>
        private bool showExitDialog = true;

        /// <summary>
        /// Creates a new instance of this class
        /// </summary>
        public ViewModel()
        {
            // Only this constructor creates an empty history; the copy constructor leaves
            // DocumentHistory null when the source's list is null. XmlSerializer needs this public
            // parameterless constructor to create the object when loading.
            DocumentHistory = new List<string>();
        }

        /// <summary>
        /// Copy constructor which is immutable
        /// </summary>
        /// <param name="orig">the object to copy</param>
        private ViewModel(ViewModel orig)
        {
            // Values are copied through the public setters, so MaxLogFileSize is clamped again and
            // each setter would raise an event. None is raised because OnModelChangeEvent is still
            // null here and the subscribers are only copied after every value is set.
            DeleteExistingImageFile = orig.DeleteExistingImageFile;
            LastDocumentPath = orig.LastDocumentPath;
            ImportFilePath = orig.ImportFilePath;
            ExportFilePath = orig.ExportFilePath;
            IsAutoRestartAfterLanguageChange = orig.IsAutoRestartAfterLanguageChange;
            IsAutoRefresh = orig.IsAutoRefresh;
            IsLogging = orig.IsLogging;
            LogPath = orig.LogPath;
            XmlLogLevel = orig.XmlLogLevel;
            XmlLanguage = orig.XmlLanguage;
            ShowExitDialog = orig.ShowExitDialog;
            ShowOuputView = orig.ShowOuputView;
            ShowStatusBarView = orig.ShowStatusBarView;
            // The setter clamps again; a source of this class already holds a value inside the
            // range, so it is stored unchanged.
            MaxLogFileSize = orig.MaxLogFileSize;
            // Size and Point are structs, so the copy holds its own values; the new instances are
            // built from Width/Height and X/Y.
            FormSize = new Size(orig.FormSize.Width, orig.FormSize.Height);
            FormLocation = new Point(orig.FormLocation.X, orig.FormLocation.Y);
            // Path is not saved to XML but is still carried over to the copy.
            Path = orig.Path;
            OpenImageFileAfterExport = orig.OpenImageFileAfterExport;
            OpenIniFileAfterExport = orig.OpenIniFileAfterExport;
            OpenPathAfterExport = orig.OpenPathAfterExport;
            IsAutoOpenLastDocument = orig.IsAutoOpenLastDocument;
            ShowHiddenExportSettingsTab = orig.ShowHiddenExportSettingsTab;
            ExportTargetNodes = orig.ExportTargetNodes;
            ExportGuidelines = orig.ExportGuidelines;
            ExportEmptyBackground = orig.ExportEmptyBackground;
            SplitterDistance = orig.SplitterDistance;
            SplitterDistance2 = orig.SplitterDistance2;

            // Copies the delegate chain, so the clone notifies the same handlers as the original.
            // Delegates are immutable, so a later += or -= on either object does not change the
            // other's subscriber list.
            OnModelChangeEvent = orig.OnModelChangeEvent;

            // When the source list is null, the copy keeps a null DocumentHistory, because this
            // constructor does not run the public constructor's initialization.
            if(orig.DocumentHistory != null)
            {
                // A new list holding the same strings; adding or removing entries on one model
                // does not affect the other.
                DocumentHistory = new List<string>(orig.DocumentHistory);
            }
        }

        /// <summary>
        /// Methode zum Event-Wurf.
        /// </summary>
        /// <param name="args">Die Event-Argumente<see cref="ModelEventArgs" /></param>
        private void FireOnPropertyChanged(ModelEventArgs args)
        {
            // Events dropped here are not queued; EndUpdateAndFireChanges sends one general event
            // in their place.
            if(isNotificationLocked) { return; }

            // The null check handles the case with no subscribers. Handlers run on the calling
            // thread, and when the call comes from a setter, they run while that setter's lock is
            // still held.
            if (OnModelChangeEvent != null)
            {
                OnModelChangeEvent(this, args);
            }
        }

        /// <summary>
        /// Runtime-only location; XmlIgnore keeps it out of the settings file. It has no lock and
        /// raises no event when set.
        /// </summary>
        [XmlIgnore]
        public string Path { get; set; }

        /// <summary>
        /// Methode um ein BeginUpdate auf dem Model durchzuführen.
        /// </summary>
        public void BeginUpdate()
        {
            // Only the flag write happens inside IsUpdatingLock. The lock is released before the
            // method returns, so it does not hold other threads back for the length of the batch
            // and does not stop setters from running.
            var lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(IsUpdatingLock, ref lockTaken);
                isNotificationLocked = true;
            }
            finally
            {
                // Monitor.Enter with the ref flag lets the finally block release the lock only
                // when it was actually acquired; every setter uses the same pattern.
                if (lockTaken) System.Threading.Monitor.Exit(IsUpdatingLock);
            }
        }

        /// <summary>
        /// Methode um ein EndUpdate auf dem Model durchzuführen.
        /// </summary>
        public void EndUpdate()
        {
            // Clears the flag without taking IsUpdatingLock and without raising anything.
            // BeginUpdate calls are not counted, so a single EndUpdate ends suppression even after
            // several BeginUpdate calls.
            isNotificationLocked = false;
        }

        /// <summary>
        /// Methode um ein EndUpdate auf dem Model durchzuführen.
        /// </summary>
        public void EndUpdateAndFireChanges()
        {
            // The flag must be cleared first, otherwise FireOnPropertyChanged would drop this
            // event as well.
            EndUpdate();
            // Built with the parameterless constructor instead of a key and value, so listeners
            // get one notification for the whole batch rather than one per changed property.
            FireOnPropertyChanged(new ModelEventArgs());
        }

        /// <summary>
        /// Gets or sets LastDocumentPath
        /// </summary>
        [XmlElement("LastDocumentPath")]
        public string LastDocumentPath
        {
            get { return lastDocumentPath; }
            set
            {
                // Same steps in every setter: take this property's lock, store the value, raise
                // the event while the lock is still held, and release it in finally. The event is
                // raised even when the new value equals the old one; Update avoids this by
                // comparing first.
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(LastDocumentPathLock, ref lockTaken);
                    lastDocumentPath = value;
                    // Monitor is reentrant, so a handler on this thread may set this property
                    // again; another thread that sets it waits until all handlers have returned.
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.LastDocumentPath, value));
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(LastDocumentPathLock);
                }
            }
        }

        /// <summary>
        /// No lock and no event: callers can replace or edit the list without listeners hearing of
        /// it, and Update does not copy it. With XmlElement on a list, XmlSerializer writes each
        /// entry as its own DocumentHistory element directly under the root, without a wrapping
        /// element.
        /// </summary>
        [XmlElement("DocumentHistory")]
        public List<string> DocumentHistory { get; set; }

        /// <summary>
        /// The XML element and the event key are both OpenLastDocumentAtStartup, while the property
        /// is IsAutoOpenLastDocument; because the element name is fixed here, renaming the property
        /// does not change the file format.
        /// </summary>
        [XmlElement("OpenLastDocumentAtStartup")]
        public bool IsAutoOpenLastDocument
        {
            get { return openLastDocumentAtStartup; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(OpenLastDocumentAtStartupLock, ref lockTaken);
                    openLastDocumentAtStartup = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.OpenLastDocumentAtStartup, value));
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(OpenLastDocumentAtStartupLock);
                }
            }
        }

        /// <summary>
        /// Gets or sets DeleteExistingFileInImageExport
        /// </summary>
        [XmlElement("DeleteExistingImageFile")]
        public bool DeleteExistingImageFile
        {
            get { return deleteExistingImageFile; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(DeleteExistingImageFileLock, ref lockTaken);
                    // Stored as given; the event carries the same boolean.
                    deleteExistingImageFile = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.DeleteExistingImageFile, value));
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(DeleteExistingImageFileLock);
                }
            }
        }

        [XmlElement("ImportFilePath")]
        public string ImportFilePath
        {
            get { return importFilePath; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(ImportFilePathLock, ref lockTaken);
                    importFilePath = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.ImportFilePath, value));
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(ImportFilePathLock);
                }
            }
        }

        [XmlElement("ExportFilePath")]
        public string ExportFilePath
        {
            get { return exportFilePath; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(ExportFilePathLock, ref lockTaken);
                    exportFilePath = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.ExportFilePath, value));
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(ExportFilePathLock);
                }
            }
        }

        /// <summary>
        /// Saved in the file as RestartAfterLanguageChange.
        /// </summary>
        [XmlElement("RestartAfterLanguageChange")]
        public bool IsAutoRestartAfterLanguageChange
        {
            get { return isAutoRestartAfterLanguageChange; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(IsAutoRestartAfterLanguageChangeLock, ref lockTaken);
                    isAutoRestartAfterLanguageChange = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.IsAutoRestartAfterLanguageChange, value));
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(IsAutoRestartAfterLanguageChangeLock);
                }
            }
        }

        /// <summary>
        /// Gets or sets IsAutoRefresh
        /// </summary>
        [XmlElement("AutoRefresh")]
        public bool IsAutoRefresh
        {
            // Saved under the element AutoRefresh.
            get { return isAutoRefresh; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(AutoRefreshLock, ref lockTaken);
                    isAutoRefresh = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.IsAutoRefresh, value));
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(AutoRefreshLock);
                }
            }
        }

        /// <summary>
        /// Gets or sets IsLogEnabled
        /// </summary>
        [XmlElement("LogEnabled")]
        public bool IsLogging
        {
            // Saved under the element LogEnabled.
            get { return isLogging; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(IsLoggingLock, ref lockTaken);
                    isLogging = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.IsLogging, value));
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(IsLoggingLock);
                }
            }
        }

        /// <summary>
        /// Gets or sets LogPath
        /// </summary>
        [XmlElement("LogPath")]
        public string LogPath
        {
            // Starts as the message logger's file path at construction time; setting it here only
            // stores the string and raises an event.
            get { return logPath; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(LogPathLock, ref lockTaken);
                    logPath = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.LogPath, value));
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(LogPathLock);
                }
            }
        }

        /// <summary>
        /// Gets or sets XmlLogLevel
        /// </summary>
        [XmlElement("LogLevel")]
        public string XmlLogLevel
        {
            // The raw text saved under the element LogLevel. Nothing is validated on set, so any
            // string is accepted and is checked only when LogLevel parses it.
            get { return xmlLogLevel; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(XmlLogLevelLock, ref lockTaken);
                    xmlLogLevel = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.XmlLogLevel, value));
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(XmlLogLevelLock);
                }
            }
        }

        /// <summary>
        /// Gets the LogLevel
        /// </summary>
        [XmlIgnore]
        public LogLevels LogLevel
        {
            get
            {
                try
                {
                    // Enum.Parse in this overload is case-sensitive and also accepts numeric
                    // strings: "Error" gives LogLevels.Error, "error" throws, and a digit string
                    // gives the enum value with that number.
                    var convertedValue = (LogLevels)Enum.Parse(typeof(LogLevels), XmlLogLevel);
                    return convertedValue;
                }
                catch (Exception ex)
                {
                    // Any parse failure, including a null XmlLogLevel, is published through the
                    // shared event handler together with the offending text, and the getter falls
                    // back instead of throwing. While the stored text stays invalid, each read
                    // publishes again.
                    eventHandler.Publish(this, Strings.XmlInvalidFormat, "XmlLogLevel", ErrorCodes.Failure, XmlLogLevel, ex);
                }

                // Matches the field's initial value, so an unparsable setting behaves like one
                // that was never changed.
                return LogLevels.Error;
            }
        }

        /// <summary>
        /// Gets or sets XmlLanguage
        /// </summary>
        [XmlElement("Language")]
        public string XmlLanguage
        {
            // Culture name kept as text under the element Language; it is checked only by the
            // Language getter.
            get { return xmlLanguage; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(XmlLanguageLock, ref lockTaken);
                    xmlLanguage = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.XmlLanguage, value));
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(XmlLanguageLock);
                }
            }
        }

        /// <summary>
        /// Gets Language
        /// </summary>
        [XmlIgnore]
        public CultureInfo Language
        {
            get
            {
                try
                {
                    // A name such as "de-DE" yields that culture; a null or unrecognised name
                    // throws and is handled below.
                    var convertedCulture = new CultureInfo(XmlLanguage);
                    return convertedCulture;
                }
                catch (Exception ex)
                {
                    // Reported the same way as an invalid log level; each read of an invalid name
                    // publishes again.
                    eventHandler.Publish(this, Strings.XmlInvalidFormat, "XmlLanguage", ErrorCodes.Failure, XmlLanguage, ex);
                }

                // Falls back to DefaultLanguage, en-US, which is also the field's initial value.
                return new CultureInfo(DefaultLanguage);
            }
        }

        /// <summary>
        /// Gets or sets ShowExitDialog
        /// </summary>
        [XmlElement("ShowExitDialog")]
        public bool ShowExitDialog
        {
            // In Update, this property is handled before the loop and has no case in the switch.
            get { return showExitDialog; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(ShowExitDialogLock, ref lockTaken);
                    showExitDialog = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.ShowExitDialog, value));
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(ShowExitDialogLock);
                }
            }
        }

        /// <summary>
        /// Gets or sets ShowOuputBar
        /// </summary>
        [XmlElement("ShowOuputView")]
        public bool ShowOuputView
        {
            // The spelling ShowOuputView is shared by the property, field, lock, XML element and
            // key, so existing files load only while the element keeps this spelling.
            get { return showOuputView; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(ShowOuputViewLock, ref lockTaken);
                    showOuputView = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.ShowOuputView, value));
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(ShowOuputViewLock);
                }
            }
        }

        /// <summary>
        /// Gets or sets ShowStatusbar
        /// </summary>
        [XmlElement("ShowStatusBarView")]
        public bool ShowStatusBarView
        {
            get { return showStatusBarView; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(ShowStatusBarViewLock, ref lockTaken);
                    showStatusBarView = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.ShowStatusBarView, value));
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(ShowStatusBarViewLock);
                }
            }
        }

        [XmlElement("OpenIniFileAfterExport")]
        public bool OpenIniFileAfterExport
        {
            get { return openIniFileAfterExport; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(OpenIniFileAfterExportLock, ref lockTaken);
                    openIniFileAfterExport = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.OpenIniFileAfterExport, value));
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(OpenIniFileAfterExportLock);
                }
            }
        }

        /// <summary>
        /// Starts as true, unlike the other two post-export flags.
        /// </summary>
        [XmlElement("OpenPathAfterExport")]
        public bool OpenPathAfterExport
        {
            get { return openPathAfterExport; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(OpenPathAfterExportLock, ref lockTaken);
                    openPathAfterExport = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.OpenPathAfterExport, value));
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(OpenPathAfterExportLock);
                }
            }
        }

        [XmlElement("OpenImageFileAfterExport")]
        public bool OpenImageFileAfterExport
        {
            get { return openImageFileAfterExport; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(OpenImageFileAfterExportLock, ref lockTaken);
                    openImageFileAfterExport = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.OpenImageFileAfterExport, value));
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(OpenImageFileAfterExportLock);
                }
            }
        }

        /// <summary>
        /// Gets or sets MaxLogFileSize
        /// </summary>
        [XmlElement("MaxLogFileSize")]
        public long MaxLogFileSize
        {
            // Read without the lock; only writes are serialized.
            get { return maxLogFileSize; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(MaxLogFileSizeLock, ref lockTaken);
                    // Clamps into the range DefaultMinLogFileSize to DefaultMaxLogFileSize, i.e.
                    // 100000 to 5000000: 50000 becomes 100000, 8000000 becomes 5000000, and
                    // 2000000 is kept as is.
                    if (value < DefaultMinLogFileSize)
                    {
                        value = DefaultMinLogFileSize;
                    }
                    if (value > DefaultMaxLogFileSize)
                    {
                        value = DefaultMaxLogFileSize;
                    }
                    maxLogFileSize = value;
                    // The event carries the clamped value, so listeners see what was stored.
                    // Loading from XML and copying also pass through this setter, so an
                    // out-of-range number in the file is clamped as it is read.
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.MaxLogFileSize, value));
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(MaxLogFileSizeLock);
                }
            }
        }

        /// <summary>
        /// Gets or sets FormSize
        /// </summary>
        [XmlElement("FormSize")]
        public Size FormSize
        {
            get { return formSize; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(FormSizeLock, ref lockTaken);
                    // Any width and height is stored as given, without comparison to
                    // DefaultFormSize.
                    formSize = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.FormSize, value));
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(FormSizeLock);
                }
            }
        }

        /// <summary>
        /// Gets or sets FormLocation
        /// </summary>
        [XmlElement("FormLocation")]
        public Point FormLocation
        {
            get { return formLocation; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(FormLocationLock, ref lockTaken);
                    // Any point is stored as given; the initial value is DefaultFormPosition, (-1,
                    // -1).
                    formLocation = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.FormLocation, value));
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(FormLocationLock);
                }
            }
        }

        /// <summary>
        /// Gets or sets SplitterDistance
        /// </summary>
        [XmlElement("SplitterDistance")]
        public int SplitterDistance
        {
            get { return splitterDistance; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(SplitterDistanceLock, ref lockTaken);
                    // Starts at -1 and is stored without a range check. Equals does not compare
                    // it, so two models that differ only here are equal.
                    splitterDistance = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.SplitterDistance, value));
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(SplitterDistanceLock);
                }
            }
        }

        /// <summary>
        /// Gets or sets SplitterDistance2
        /// </summary>
        [XmlElement("SplitterDistance2")]
        public int SplitterDistance2
        {
            get { return splitterDistance2; }
            set
            {
                var lockTaken = false;
                try
                {
                    // Uses its own lock, SplitterDistanceLock2, and its own key; Equals also
                    // leaves it out.
                    System.Threading.Monitor.Enter(SplitterDistanceLock2, ref lockTaken);
                    splitterDistance2 = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.SplitterDistance2, value));
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(SplitterDistanceLock2);
                }
            }
        }

        [XmlElement("ShowHiddenExportSettingsTab")]
        public bool ShowHiddenExportSettingsTab
        {
            get { return showHiddenExpertTab; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(ShowHiddenExpertTabLock, ref lockTaken);
                    // Raises the event under the key ShowHiddenExpertTab, which is also the key
                    // Update switches on for this property.
                    showHiddenExpertTab = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.ShowHiddenExpertTab, value));
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(ShowHiddenExpertTabLock);
                }
            }
        }

        [XmlElement("ExportTargetNodes")]
        public bool ExportTargetNodes
        {
            // ExportTargetNodes, ExportGuidelines and ExportEmptyBackground are copied by Clone
            // and Update but are not compared by Equals.
            get { return exportTargetNodes; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(ExportTargetNodesLock, ref lockTaken);
                    exportTargetNodes = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.ExportTargetNodes, value));
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(ExportTargetNodesLock);
                }
            }
        }

        [XmlElement("ExportGuidelines")]
        public bool ExportGuidelines
        {
            get { return exportGuideLines; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(ExportGuideLinesLock, ref lockTaken);
                    // The property is spelled ExportGuidelines, but its field, lock and key use
                    // ExportGuideLines; the XML element follows the property.
                    exportGuideLines = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.ExportGuideLines, value));
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(ExportGuideLinesLock);
                }
            }
        }
        [XmlElement("ExportEmptyBackground")]
        public bool ExportEmptyBackground
        {
            get { return exportEmptyBackground; }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(ExportEmptyBackgroundLock, ref lockTaken);
                    exportEmptyBackground = value;
                    FireOnPropertyChanged(new ModelEventArgs(ModelPropertyKeys.ExportEmptyBackground, value));
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(ExportEmptyBackgroundLock);
                }
            }
        }

        /// <summary>
        /// Methode, die das ViewModel aktualisiert.
        /// </summary>
        /// <param name="updateKeys">Die Properties, die geändert werden können<see cref="ModelPropertyKeys" /></param>
        /// <param name="copy">Die Kopie des ViewModel<see cref="IModel" /></param>
        public void Update(ModelPropertyKeys updateKeys, IModel copy)
        {
            // A null source makes the whole call do nothing, before any key is inspected.
            if (copy == null) { return; }
            // Applied before any other property, so its event is the first one raised by this
            // call.
            if (updateKeys.Has(ModelPropertyKeys.ShowExitDialog) && ShowExitDialog != copy.ShowExitDialog)
            {
                ShowExitDialog = copy.ShowExitDialog;
            }

            // Each key that ToEnumerable yields is handled by its own case. A key with no case,
            // such as ShowExitDialog or XmlLanguage, matches nothing here and is handled by the
            // checks outside the loop.
            foreach (var updateKey in updateKeys.ToEnumerable())
            {
                switch (updateKey)
                {
                    case ModelPropertyKeys.LastDocumentPath:
                        // Null-aware comparison used for every string property: assign when the
                        // current value is non-null and differs (Equals returns false for a null
                        // argument), or when it is null and the source is not. With current "docs"
                        // and a null source, null is stored; when both are null, nothing happens.
                        if ((LastDocumentPath != null && !LastDocumentPath.Equals(copy.LastDocumentPath)) || LastDocumentPath == null && copy.LastDocumentPath != null)
                            LastDocumentPath = copy.LastDocumentPath;
                        break;

                    case ModelPropertyKeys.OpenLastDocumentAtStartup:
                        // Boolean and numeric cases compare before assigning, so the setter, and
                        // therefore its event, runs only for a real change.
                        if (IsAutoOpenLastDocument != copy.IsAutoOpenLastDocument)
                            IsAutoOpenLastDocument = copy.IsAutoOpenLastDocument;
                        break;

                    case ModelPropertyKeys.ShowHiddenExpertTab:
                        if (ShowHiddenExportSettingsTab != copy.ShowHiddenExportSettingsTab)
                            ShowHiddenExportSettingsTab = copy.ShowHiddenExportSettingsTab;
                        break;

                    case ModelPropertyKeys.ExportTargetNodes:
                        if (ExportTargetNodes != copy.ExportTargetNodes)
                            ExportTargetNodes = copy.ExportTargetNodes;
                        break;

                    case ModelPropertyKeys.ExportGuideLines:
                        if (ExportGuidelines != copy.ExportGuidelines)
                            ExportGuidelines = copy.ExportGuidelines;
                        break;
                    case ModelPropertyKeys.ExportEmptyBackground:
                        if (ExportEmptyBackground != copy.ExportEmptyBackground)
                            ExportEmptyBackground = copy.ExportEmptyBackground;
                        break;

                    case ModelPropertyKeys.DeleteExistingImageFile:
                        if (DeleteExistingImageFile != copy.DeleteExistingImageFile)
                            DeleteExistingImageFile = copy.DeleteExistingImageFile;
                        break;

                    case ModelPropertyKeys.IsAutoRefresh:
                        if (IsAutoRefresh != copy.IsAutoRefresh)
                            IsAutoRefresh = copy.IsAutoRefresh;
                        break;

                    case ModelPropertyKeys.IsAutoRestartAfterLanguageChange:
                        if (IsAutoRestartAfterLanguageChange != copy.IsAutoRestartAfterLanguageChange)
                            IsAutoRestartAfterLanguageChange = copy.IsAutoRestartAfterLanguageChange;
                        break;

                    case ModelPropertyKeys.IsLogging:
                        if (IsLogging != copy.IsLogging)
                            IsLogging = copy.IsLogging;
                        break;

                    case ModelPropertyKeys.LogPath:
                        if ((LogPath != null && !LogPath.Equals(copy.LogPath)) || LogPath == null && copy.LogPath != null)
                            LogPath = copy.LogPath;
                        break;

                    case ModelPropertyKeys.XmlLogLevel:
                        if ((XmlLogLevel != null && !XmlLogLevel.Equals(copy.XmlLogLevel)) || XmlLogLevel == null && copy.XmlLogLevel != null)
                            XmlLogLevel = copy.XmlLogLevel;
                        break;

                    case ModelPropertyKeys.ShowOuputView:
                        if (ShowOuputView != copy.ShowOuputView)
                            ShowOuputView = copy.ShowOuputView;
                        break;

                    case ModelPropertyKeys.ShowStatusBarView:
                        if (ShowStatusBarView != copy.ShowStatusBarView)
                            ShowStatusBarView = copy.ShowStatusBarView;
                        break;

                    case ModelPropertyKeys.MaxLogFileSize:
                        // The comparison uses the source's raw value: if the source reports
                        // 8000000 while this model holds 5000000, the setter runs, clamps back to
                        // 5000000 and still raises an event.
                        if (MaxLogFileSize != copy.MaxLogFileSize)
                            MaxLogFileSize = copy.MaxLogFileSize;
                        break;

                    case ModelPropertyKeys.FormSize:
                        {
                            // The current size is read once into a local and only Width and Height
                            // are compared; a new Size built from the source's components is
                            // stored.
                            var size = FormSize;
                            if (size.Width != copy.FormSize.Width || size.Height != copy.FormSize.Height)
                                FormSize = new Size(copy.FormSize.Width, copy.FormSize.Height);
                            break;
                        }
                    case ModelPropertyKeys.FormLocation:

                        {
                            // Same approach as for the size, comparing X and Y separately.
                            var location = FormLocation;
                            if (location.X != copy.FormLocation.X || location.Y != copy.FormLocation.Y)
                                FormLocation = new Point(copy.FormLocation.X, copy.FormLocation.Y);
                            break;
                        }
                    case ModelPropertyKeys.SplitterDistance:
                        if (SplitterDistance != copy.SplitterDistance)
                            SplitterDistance = copy.SplitterDistance;
                        break;

                    case ModelPropertyKeys.SplitterDistance2:
                        if (SplitterDistance2 != copy.SplitterDistance2)
                            SplitterDistance2 = copy.SplitterDistance2;
                        break;

                    case ModelPropertyKeys.ExportFilePath:
                        // string.Equals is ordinal and case-sensitive, so a path that differs only
                        // in letter case counts as changed and is copied.
                        if ((ExportFilePath != null && !ExportFilePath.Equals(copy.ExportFilePath)) || ExportFilePath == null && copy.ExportFilePath != null)
                            ExportFilePath = copy.ExportFilePath;
                        break;

                    case ModelPropertyKeys.ImportFilePath:
                        if ((ImportFilePath != null && !ImportFilePath.Equals(copy.ImportFilePath)) || ImportFilePath == null && copy.ImportFilePath != null)
                            ImportFilePath = copy.ImportFilePath;
                        break;

                    case ModelPropertyKeys.OpenImageFileAfterExport:
                        if (OpenImageFileAfterExport != copy.OpenImageFileAfterExport)
                            OpenImageFileAfterExport = copy.OpenImageFileAfterExport;
                        break;

                    case ModelPropertyKeys.OpenIniFileAfterExport:
                        if (OpenIniFileAfterExport != copy.OpenIniFileAfterExport)
                            OpenIniFileAfterExport = copy.OpenIniFileAfterExport;
                        break;

                    case ModelPropertyKeys.OpenPathAfterExport:
                        if (OpenPathAfterExport != copy.OpenPathAfterExport)
                            OpenPathAfterExport = copy.OpenPathAfterExport;
                        break;
                    // Covers the same properties as the single cases, in its own order, except
                    // ShowExitDialog and XmlLanguage, which stay with the checks outside the loop.
                    // If All comes together with single keys, a property may be compared twice,
                    // but the second comparison finds no difference, so no second event is raised.
                    case ModelPropertyKeys.All:
                        if ((LastDocumentPath != null && !LastDocumentPath.Equals(copy.LastDocumentPath)) || LastDocumentPath == null && copy.LastDocumentPath != null)
                            LastDocumentPath = copy.LastDocumentPath;
                        if (IsAutoOpenLastDocument != copy.IsAutoOpenLastDocument)
                            IsAutoOpenLastDocument = copy.IsAutoOpenLastDocument;
                        if (ShowHiddenExportSettingsTab != copy.ShowHiddenExportSettingsTab)
                            ShowHiddenExportSettingsTab = copy.ShowHiddenExportSettingsTab;
                        if (ExportTargetNodes != copy.ExportTargetNodes)
                            ExportTargetNodes = copy.ExportTargetNodes;
                        if (ExportGuidelines != copy.ExportGuidelines)
                            ExportGuidelines = copy.ExportGuidelines;
                        if (ExportEmptyBackground != copy.ExportEmptyBackground)
                            ExportEmptyBackground = copy.ExportEmptyBackground;
                        if (DeleteExistingImageFile != copy.DeleteExistingImageFile)
                            DeleteExistingImageFile = copy.DeleteExistingImageFile;
                        if (IsAutoRefresh != copy.IsAutoRefresh)
                            IsAutoRefresh = copy.IsAutoRefresh;
                        if (IsAutoRestartAfterLanguageChange != copy.IsAutoRestartAfterLanguageChange)
                            IsAutoRestartAfterLanguageChange = copy.IsAutoRestartAfterLanguageChange;
                        if (OpenIniFileAfterExport != copy.OpenIniFileAfterExport)
                            OpenIniFileAfterExport = copy.OpenIniFileAfterExport;
                        if (OpenPathAfterExport != copy.OpenPathAfterExport)
                            OpenPathAfterExport = copy.OpenPathAfterExport;
                        if (IsLogging != copy.IsLogging)
                            IsLogging = copy.IsLogging;
                        if (OpenImageFileAfterExport != copy.OpenImageFileAfterExport)
                            OpenImageFileAfterExport = copy.OpenImageFileAfterExport;
                        if ((LogPath != null && !LogPath.Equals(copy.LogPath)) || LogPath == null && copy.LogPath != null)
                            LogPath = copy.LogPath;
                        if ((XmlLogLevel != null && !XmlLogLevel.Equals(copy.XmlLogLevel)) || XmlLogLevel == null && copy.XmlLogLevel != null)
                            XmlLogLevel = copy.XmlLogLevel;
                        if (ShowOuputView != copy.ShowOuputView)
                            ShowOuputView = copy.ShowOuputView;
                        if (ShowStatusBarView != copy.ShowStatusBarView)
                            ShowStatusBarView = copy.ShowStatusBarView;
                        if (MaxLogFileSize != copy.MaxLogFileSize)
                            MaxLogFileSize = copy.MaxLogFileSize;
                        {
                            // These braced blocks are required: without them, size and location
                            // would be declared in the switch block, which encloses the FormSize
                            // and FormLocation cases that declare their own size and location, and
                            // C# rejects that.
                            var size = FormSize;
                            if (size.Width != copy.FormSize.Width || size.Height != copy.FormSize.Height)
                                FormSize = new Size(copy.FormSize.Width, copy.FormSize.Height);
                        }
                        {
                            var location = FormLocation;
                            if (location.X != copy.FormLocation.X || location.Y != copy.FormLocation.Y)
                                FormLocation = new Point(copy.FormLocation.X, copy.FormLocation.Y);
                        }
                        if (SplitterDistance != copy.SplitterDistance)
                            SplitterDistance = copy.SplitterDistance;
                        if (SplitterDistance2 != copy.SplitterDistance2)
                            SplitterDistance2 = copy.SplitterDistance2;
                        if ((ExportFilePath != null && !ExportFilePath.Equals(copy.ExportFilePath)) || ExportFilePath == null && copy.ExportFilePath != null)
                            ExportFilePath = copy.ExportFilePath;
                        if ((ImportFilePath != null && !ImportFilePath.Equals(copy.ImportFilePath)) || ImportFilePath == null && copy.ImportFilePath != null)
                            ImportFilePath = copy.ImportFilePath;
                        break;

                }
            }
            // The language is applied after the loop, so a listener that reacts to the language
            // event already sees every other requested setting updated.
            if (updateKeys.Has(ModelPropertyKeys.XmlLanguage))
            {
                // Same null-aware, ordinal comparison as the other string properties.
                if ((XmlLanguage != null && !XmlLanguage.Equals(copy.XmlLanguage)) || XmlLanguage == null && copy.XmlLanguage != null)
                    XmlLanguage = copy.XmlLanguage;
            }
        }

        /// <summary>
        /// Methode prüft auf Gleichheit
        /// </summary>
        /// <param name="other">Das andere Objekt<see cref="ViewModel" /></param>
        /// <returns>Wahrheitswert</returns>
        public bool Equals(ViewModel other) => other != null
                                               && IsAutoRefresh == other.IsAutoRefresh
                                               && IsLogging == other.IsLogging
                                               && ShowHiddenExportSettingsTab == other.ShowHiddenExportSettingsTab
                                               && openLastDocumentAtStartup == other.openLastDocumentAtStartup
                                               && OpenImageFileAfterExport == other.OpenImageFileAfterExport
                                               && OpenIniFileAfterExport == other.OpenIniFileAfterExport
                                               && OpenPathAfterExport == other.OpenPathAfterExport
                                               && ((LogPath == null && other.LogPath == null) || (LogPath != null && LogPath.Equals(other.LogPath)))
                                               && ((XmlLogLevel == null && other.XmlLogLevel == null) || (XmlLogLevel != null && XmlLogLevel.Equals(other.XmlLogLevel)))
                                               && ((XmlLanguage == null && other.XmlLanguage == null) || (XmlLanguage != null && XmlLanguage.Equals(other.XmlLanguage)))
                                               && ShowExitDialog == other.ShowExitDialog
                                               && ShowOuputView == other.ShowOuputView
                                               && ShowStatusBarView == other.ShowStatusBarView
                                               && MaxLogFileSize == other.MaxLogFileSize
                                               && FormSize.Height == other.FormSize.Height
                                               && FormSize.Width == other.FormSize.Width
                                               && FormLocation.X == other.FormLocation.X
                                               && FormLocation.Y == other.FormLocation.Y
                                               && DeleteExistingImageFile == other.DeleteExistingImageFile
                                               && ((LastDocumentPath == null && other.LastDocumentPath == null) || (LastDocumentPath != null && LastDocumentPath.Equals(other.LastDocumentPath)))
                                               && ((ImportFilePath == null && other.ImportFilePath == null) || (ImportFilePath != null && ImportFilePath.Equals(other.ImportFilePath)))
                                               && ((ExportFilePath == null && other.ExportFilePath == null) || (ExportFilePath != null && ExportFilePath.Equals(other.ExportFilePath)));

        /// <summary>
        /// Methode um eine Kopie zu erstellen.
        /// </summary>
        /// <returns>Das kopierte Objekt<see cref="object" /></returns>
        public virtual object Clone() => new ViewModel(this);

        /// <summary>
        /// Raised by FireOnPropertyChanged. The copy constructor gives clones the same subscribers,
        /// and handlers run synchronously on the setting thread while that setter's lock is held.
        /// XmlSerializer does not write events, so subscriptions are never saved.
        /// </summary>
        public event EventHandler<ModelEventArgs> OnModelChangeEvent;
    }
}
