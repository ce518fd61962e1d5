/*
 * Loads and saves a model as XML at FilePath through XmlFileStreamAccess, and can watch that file
 * to tell subscribers when it is rewritten. When NotifiesChanges is true, Load creates the
 * watcher, and its Changed events go to OnDataModelFileChanged, which filters near-duplicate
 * notifications and then calls each subscriber asynchronously. Every synchronized method locks on
 * the instance, so loading, saving and change handling never overlap.
 */
using System;
using System.IO;
using Jalvirio.Diagramer.Interfaces;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace Jalvirio.Diagramer.Common
{
    public class ModelAdapterBase : IModelAdapter
    {
        private static readonly string DefaultFileName = "Settings.xml";
        private readonly XmlFileStreamAccess xmlFileAccess;
        private DateTime lastFileChangeTime = DateTime.MinValue;
        private FileSystemWatcher fileWatcher;
        public event EventHandler<ModelChangedEvtArgs> OnModelSettingsChanged;

        #region Construction
        public ModelAdapterBase()
            : this(Path.Combine(Environment.CurrentDirectory, DefaultFileName), false)
        { }

        public ModelAdapterBase(string filePath, bool notifyChanges)
        {
            xmlFileAccess = new XmlFileStreamAccess();
            NotifiesChanges = notifyChanges;
            FilePath = filePath;
        }
        #endregion Construction

        #region Methods

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool CanLoad()
        {
            return File.Exists(FilePath);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public T Load<T>()
        {
            if (!CanLoad())
            {
                return default(T);
            }
            try
            {
                // The watcher is created at most once, on the first Load that finds the file;
                // NotifiesChanges is set only in the constructor.
                if (NotifiesChanges && fileWatcher == null)
                {
                    fileWatcher = new FileSystemWatcher();
                    fileWatcher.Path = Path.GetDirectoryName(FilePath);
                    fileWatcher.Filter = Path.GetFileName(FilePath);
                    fileWatcher.IncludeSubdirectories = false;
                    fileWatcher.NotifyFilter = NotifyFilters.LastWrite;
                    fileWatcher.Changed += OnDataModelFileChanged;
                    fileWatcher.EnableRaisingEvents = true;
                }
                // Any exception from setting up the watcher or from deserializing is swallowed, so
                // an unreadable file returns default(T) just like a missing one.
                return xmlFileAccess.Deserialize<T>(FilePath);
            }
            catch (Exception)
            {
            }
            return default(T);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool Save<T>(T model)
        {
            if (model == null)
            {
                return false;
            }
            // This checks the process's current directory, not the directory that holds FilePath.
            if (!Directory.Exists(Environment.CurrentDirectory))
            {
                return false;
            }
            return xmlFileAccess.Serialize(FilePath, model);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnDataModelFileChanged(object sender, FileSystemEventArgs e)
        {
            DateTime currentLastWriteTime = File.GetLastWriteTime(FilePath);
            // Check if two notifications has come at the same time. Ignore it.
            if (lastFileChangeTime.Add(TimeSpan.FromSeconds(1)) > currentLastWriteTime)
            {
                return;
            }
            lastFileChangeTime = currentLastWriteTime;

            EventHandler<ModelChangedEvtArgs> handler = OnModelSettingsChanged;
            if (handler != null)
            {
                ModelChangedEvtArgs args = new ModelChangedEvtArgs();
                foreach (EventHandler<ModelChangedEvtArgs> subscriber in handler.GetInvocationList())
                {
                    // Each subscriber is started without waiting for it to finish, and all
                    // subscribers receive the same args object.
                    subscriber.BeginInvoke(sender, args, null, null);
                }
            }
        }
        #endregion Methods

        #region Properties
        public string FilePath { get; set; }
        public bool NotifiesChanges { get; private set; }
        #endregion Properties
    }
}
