/*
 * Scans a directory for record files with every concrete IMassStorageInterpreter type found in the
 * browser's own assembly, and groups the files into MassStorageDeviceRecordInfo entries by device
 * configuration. Initialze creates one instance of each interpreter at construction. DoWork walks
 * the root directory and the matching default subdirectories for each interpreter, asks the
 * interpreter whether it can parse each file, and merges the file's time span, configuration and
 * quality into one result. Browse runs DoWork through a delegate and waits for it; BeginBrowse
 * runs it asynchronously and passes the result to OnBrowseCompleted. DoWork and CanBrowse lock on
 * the instance, so browses on one browser run one after another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Security;
using System.Threading;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Connection.Shared.MassStorage
{
	/// <summary>
	/// MassStorageFileBrowser stellt eine Funktionalitaet zur Verfuegung, um Records, die auf einem
	/// SD-Key, USB-Stick etc. gespeichert wurden, durchzusehen. Die  im Verzeichnis gefundenen
	/// Files werden nach einem "gangbaren" DeviceTag groupiert. In MassStorageDeviceConfigurationInfo
	/// werden die Start- und Endzeit des gesamten Records repraesentiert (inkl. Fileloops - Datum von
	/// TimeSpan im ersten File repraesentiert Startzeit des Records - TimeSpan des letzten Files
	/// repraesentiert das Ende des Records). Inkl. Zeit des Loops wird diese Information auch
	/// bei der Analyse eines Records benoetigt.
	/// Es ist zu bedenken, dass der Browse-Vorgang bis auf die verwendete recursive File-Suche separate
	/// Threads instanziiert. Wenn man vor hat, das MassStorageFileBrowser-Ergebnis in einer LOOP
	/// zu behandeln, ist es zu bedenken, dass der Browse Method-Call als erstes alle Parameter
	/// bei Browse initialisiert (z.B. leert die Liste der MassStorageDeviceConfigurationInfo's)
	/// und danach Browse-Unterlagen in einem separaten Thread anfuegt - beim Loop-Aufruf sind
	/// die Daten meistens noch nicht so komplett, dass man einen ordentlichen Browse-Overview durch einen
	/// Loop allein erreichen kann. Verwendet man den Browse-Overview zB durch ein asynchrones
	/// Datagrid, ist es ratsam, die Daten an einem Schreib-Log-File mitzuschneiden, dadurch
	/// strukturiert man auch in seiner Anwendung einen File-History, ohne komplizierte Sortier-Logik
	/// zu haben.
	/// </summary>
	public sealed class MassStorageFileBrowser : IDisposable
	{
		/// <summary>
		/// Raised by WaitAndFireEvent with the finished DoWork result; BeginBrowse refuses to start
		/// unless a handler is attached.
		/// </summary>
		public event OnBrowseCompletedDelegate OnBrowseCompleted;

		/// <summary>
		/// Filled once by Initialze; DoWork and CanBrowse walk it in the order in which GetTypes
		/// returned the types.
		/// </summary>
		private readonly List<IMassStorageInterpreter> massStorageFileInterpreters = new List<IMassStorageInterpreter>();
		private EventLogger logger;
		/// <summary>
		/// Makes Dispose run its cleanup at most once, whether it is called explicitly or from the
		/// finalizer.
		/// </summary>
		private bool isDisposed;

		public MassStorageFileBrowser()
		{
			Initialze();
		}

		/// <summary>
		/// Dispose(bool) does not branch on its flag, so finalization does the same cleanup as an
		/// explicit Dispose unless that already ran.
		/// </summary>
		~MassStorageFileBrowser()
		{
			Dispose(false);
		}

		private void Initialze()
		{
            try
            {
                DeviceAccessCultureInfo.Initialize();
                Type[] types = GetType().Assembly.GetTypes();
                foreach (Type t in types)
                {
                    // Only concrete implementing types are created, through their parameterless
                    // constructors; an exception from Activator.CreateInstance is not a
                    // ReflectionTypeLoadException and so leaves the constructor.
                    if (typeof(IMassStorageInterpreter).IsAssignableFrom(t) && !t.IsInterface && !t.IsAbstract)
                    {
                        massStorageFileInterpreters.Add((IMassStorageInterpreter)Activator.CreateInstance(t));
                    }
                }
            }
            catch (ReflectionTypeLoadException ex)
            {
                // GetTypes throws before the loop, so the interpreter list stays empty; DoWork
                // then returns an empty Ok result for any existing directory, and CanBrowse
                // returns false.
                Logger.Error("MassStorageFileBorwser.Initialze ReflectionTypeLoadException. Message {0}", ex.Message);
                foreach (var e in ex.LoaderExceptions)
                {
                    Logger.Error("MassStorageFileBorwser.Initialze More: {0}", e.Message);
                }
            }
		}

		/// <summary>
		/// Lets DoWork run on a thread-pool thread through BeginInvoke and EndInvoke; the argument
		/// is the directory to browse.
		/// </summary>
		private delegate MassStorageBrowseEventArgs OnExecuteBrowseDelegate(string file);

		private EventLogger Logger
		{
			get
			{
				if (logger == null)
				{
					logger = EventLogger.Instance;
				}
				return logger;
			}
		}

		/// <summary>
		/// Starts from an Ok result with an empty list and downgrades its quality as problems are
		/// found.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private MassStorageBrowseEventArgs DoWork(string dir)
		{
			MassStorageBrowseEventArgs reTemp = new MassStorageBrowseEventArgs(dir)
			{
				Result = new List<MassStorageDeviceRecordInfo>(),
				Quality = DeviceRecordData.MassStorageQuality.Ok,
				ErrorText = DeviceRecordData.QualityToString(DeviceRecordData.MassStorageQuality.Ok)
			};
			// A null or missing directory returns at once with MassStorageNotFound, without
			// entering the catch blocks below.
			if (dir == null || !Directory.Exists(dir))
			{
				Logger.Error("Can't read record data from mass storage - specified dir is empty!");
				reTemp.Quality = DeviceRecordData.MassStorageQuality.MassStorageNotFound;
				reTemp.ErrorText = DeviceRecordData.QualityToString(reTemp.Quality);
				return reTemp;
			}
			try
			{
                foreach (IMassStorageInterpreter interpreter in massStorageFileInterpreters)
                {
                    // The root itself is always scanned, and AddAllDefaultDirectories appends the
                    // subfolders that match this interpreter.
                    List<string> defaultRecordDataFolders = new List<string> { Path.GetFullPath(dir) };
                    AddAllDefaultDirectories(dir, interpreter.DefaultRecordDirectories, defaultRecordDataFolders);
                    foreach (string recData in defaultRecordDataFolders)
                    {
                        if (Directory.Exists(recData))
                        {
                            // A null extension list means every extension; for example, ext "dat"
                            // gives the pattern "*.dat", and the fallback "*" gives "*.*".
                            List<string> extensions = interpreter.RecordFileExtensions ?? new List<string> { "*" };
                            foreach (string ext in extensions)
                            {
                                DirectoryInfo dirInfo = new DirectoryInfo(recData);
                                foreach (var currentFile in dirInfo.GetFiles("*." + ext))
                                {
                                    string fileName = currentFile.Name;
                                    string fullFileName = currentFile.FullName;
                                    try
                                    {
                                        // Files this interpreter rejects are skipped without an
                                        // error entry; the next interpreter in the outer loop
                                        // still gets its own chance at them.
                                        if (interpreter.CanParse(fullFileName) != DeviceRecordData.MassStorageQuality.Ok)
                                        {
                                            continue;
                                        }
                                        DateTime? end;
                                        DateTime? begin;
                                        // The first out value is used below to lower RecordBegin
                                        // and the second to raise RecordEnd; either may be null,
                                        // and then that bound is left as it is.
                                        DeviceRecordData.MassStorageQuality quality = interpreter.ParseRecordTimSpan(fullFileName, out end, out begin);
                                        Jalvirio.DeviceAccess.Connection.Shared.Configuration.IDeviceConfiguration config;
                                        DeviceRecordData.MassStorageQuality qualityConfig = interpreter.ParseConfiguration(fullFileName, out config);
                                        // Reuses the entry that GetByConfig finds for this
                                        // configuration, so files with the same configuration
                                        // collect in one entry; a new entry starts with both times
                                        // at the 1800-01-01 value from its constructor.
                                        MassStorageDeviceRecordInfo mi = reTemp.Result.GetByConfig(config) ?? new MassStorageDeviceRecordInfo
                                        {
                                            DeviceClient = interpreter.DeviceClient,
                                            DeviceConfiguration = config,
                                            RecordFiles = new List<string>()
                                        };
                                        // A reused entry is already in the list, so it is added
                                        // only once.
                                        if (!reTemp.Result.Contains(mi))
                                        {
                                            reTemp.Result.Add(mi);
                                        }

                                        if (end.HasValue)
                                        {
                                            // 1800-01-01 marks a start not yet set; after that the
                                            // earliest value wins, e.g. files giving 10:00 and
                                            // then 09:00 leave RecordBegin at 09:00.
                                            if (mi.RecordBegin.CompareTo(new DateTime(1800, 1, 1)) == 0 ||
                                                mi.RecordBegin.CompareTo(end.Value) > 0)
                                            {
                                                mi.RecordBegin = end.Value;
                                            }
                                        }
                                        if (begin.HasValue)
                                        {
                                            // The 1800 start value is lower than any real time, so
                                            // the first value replaces it and later values only
                                            // move RecordEnd later.
                                            if (mi.RecordEnd.CompareTo(begin.Value) < 0)
                                            {
                                                mi.RecordEnd = begin.Value;
                                            }
                                        }

                                        // A configuration error takes priority over a time-span
                                        // error; the result's overall quality is overwritten by
                                        // each failing file, so it shows the last failure found,
                                        // and the file is still added to RecordFiles below.
                                        if (qualityConfig != DeviceRecordData.MassStorageQuality.Ok ||
                                            quality != DeviceRecordData.MassStorageQuality.Ok)
                                        {
                                            reTemp.Quality = qualityConfig != DeviceRecordData.MassStorageQuality.Ok ? qualityConfig : quality;
                                            reTemp.ErrorText = DeviceRecordData.QualityToString(reTemp.Quality);
                                            mi.Quality = reTemp.Quality;
                                            // ErrorFiles holds short names while RecordFiles holds
                                            // full paths, so same-named files in different folders
                                            // share one ErrorFiles entry.
                                            if (!reTemp.ErrorFiles.Exists(f => f.Equals(fileName)))
                                            {
                                                reTemp.ErrorFiles.Add(fileName);
                                            }
                                            Logger.Error("Can't read record data from mass storage - configuration is bad. File: " + fileName);
                                        }
                                        // Keeps a path that is reached twice, for example through
                                        // two extension patterns that both match it, from being
                                        // listed twice in the entry.
                                        if (!mi.RecordFiles.Exists(f => f.Equals(fullFileName)))
                                        {
                                            mi.RecordFiles.Add(fullFileName);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // An exception from one file marks the whole result as
                                        // damaged, but the scan goes on with the next file; the
                                        // entry for that file may already have been added above.
                                        reTemp.Quality = DeviceRecordData.MassStorageQuality.MassStorageDamaged;
                                        reTemp.ErrorText = DeviceRecordData.QualityToString(reTemp.Quality);
                                        if (!reTemp.ErrorFiles.Exists(f => f.Equals(fileName)))
                                        {
                                            reTemp.ErrorFiles.Add(fileName);
                                        }
                                        Logger.Error(
                                            string.Format("MassStorageFileBrowser DoWork Key. Message: {0}, File: {1}",
                                                          e.Message, fileName));
                                    }
                                }
                            }
                        }
                    }
                }
			}
			catch (PathTooLongException)
			{
				// Failures outside the per-file try, for example while listing folders, discard
				// every entry collected so far; this message is formatted with dir as its
				// argument.
				reTemp.Result.Clear();
				Logger.Error("Can't read record data from mass storage - path to long!");
				reTemp.Quality = DeviceRecordData.MassStorageQuality.MassStoragePathTooLong;
				reTemp.ErrorText = string.Format(DeviceRecordData.QualityToString(reTemp.Quality), dir);
			}
			catch (SecurityException)
			{
				reTemp.Result.Clear();
				Logger.Error("Can't read record data from mass storage - specified dir is empty!");
				reTemp.Quality = DeviceRecordData.MassStorageQuality.MassStorageNotFound;
				reTemp.ErrorText = string.Format(DeviceRecordData.QualityToString(reTemp.Quality), dir);
			}
			catch (NullReferenceException)
			{
				reTemp.Result.Clear();
				Logger.Error("Can't read record data from mass storage - specified dir is null!");
				reTemp.Quality = DeviceRecordData.MassStorageQuality.MassStorageNotFound;
				reTemp.ErrorText = DeviceRecordData.QualityToString(reTemp.Quality);
			}
			catch (Exception ex)
			{
				reTemp.Result.Clear();
				Logger.Error(string.Format("Can't read record data from mass storage - Exception: {0}", ex));
				reTemp.Quality = DeviceRecordData.MassStorageQuality.MassStorageNotFound;
				reTemp.ErrorText = DeviceRecordData.QualityToString(reTemp.Quality);
			}
			return reTemp;
		}

		/// <summary>
		/// Runs on the thread-pool thread when BeginBrowse's DoWork finishes, so handlers run
		/// there; if no handler is attached by then, EndInvoke is not called and the result is
		/// dropped.
		/// </summary>
		private void WaitAndFireEvent(IAsyncResult result)
		{
			OnExecuteBrowseDelegate dlg = (OnExecuteBrowseDelegate)((AsyncResult)result).AsyncDelegate;
			if (OnBrowseCompleted != null)
			{
				OnBrowseCompleted(this, dlg.EndInvoke(result));
			}
		}

		/// <summary>
		/// Compares the full form of path with each root returned by Environment.GetLogicalDrives,
		/// ignoring case, so a path such as C:\ matches while C:\data does not.
		/// </summary>
		private bool IsPathLogicalDrive(string path)
		{
			foreach (string drive in Environment.GetLogicalDrives())
			{
				if (drive.Equals(Path.GetFullPath(path), StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Expects the async state to be the delegate itself; it ends the call and discards its
		/// result and any exception.
		/// </summary>
		private void FileBrowserCallbackMethod(IAsyncResult ar)
		{
			try
			{
				OnExecuteBrowseDelegate dlg = (OnExecuteBrowseDelegate)ar.AsyncState;
				dlg.EndInvoke(ar);
			}
			catch (Exception)
			{
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Removes all event handlers through EventHelper and forces a garbage collection; any
		/// failure is ignored, and the object stays marked as disposed.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private void Dispose(bool disposing)
		{
			if (isDisposed)
			{
				return;
			}
			isDisposed = true;
			try
			{
				EventHelper.RemoveAllEventHandlers(this);
				GC.Collect();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Takes the immediate subfolders of rootPath whose full path contains a default directory
		/// name, ignoring case, and adds each of them with all of its descendants. Because the
		/// match runs on the full path, a root such as E:\data with the default name "data" matches
		/// every subfolder.
		/// </summary>
		private void AddAllDefaultDirectories(string rootPath, List<string> defaultDirs, List<string> dirList)
		{
			if (string.IsNullOrEmpty(rootPath) || defaultDirs == null)
			{
				return;
			}
			List<string> temp = new List<string>(Directory.GetDirectories(rootPath, "*", SearchOption.TopDirectoryOnly));
			foreach (string defaultDir in defaultDirs)
			{
				List<string> directories = temp.FindAll(d => d.IndexOf(defaultDir, StringComparison.OrdinalIgnoreCase) >= 0);
				foreach (string recDataDir in directories)
				{
					// The duplicate checks compare exact strings, so the same folder written with
					// a different case or in a different form counts as a separate entry.
					if (!dirList.Exists(d => d.Equals(recDataDir)))
					{
						dirList.Add(recDataDir);
					}
					string[] searchDirs = Directory.GetDirectories(recDataDir, "*", SearchOption.AllDirectories);
					foreach (string searchDir in searchDirs)
					{
						if (!dirList.Exists(d => d.Equals(searchDir)))
						{
							dirList.Add(searchDir);
						}
					}
				}
			}
		}

		/// <summary>
		/// Test Methode, die prueft, ob ein Browse mit dem Verzeichnis moeglich ist, benoetigt eine komplette Durchsicht des Verzeichnisses,
		/// bei einem grossen Anzahl von Files kann es zu Verzoegerungen kommen
		/// </summary>
		/// <param name="dir"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public bool CanBrowse(string dir)
		{
            // Returns true for the first file that an interpreter reports as Ok or
            // MassStorageEmpty; exceptions from CanParse are ignored, but those from listing
            // folders or files reach the caller.
            if (!Directory.Exists(dir))
            {
                Logger.Error(string.Format("MassStorageFileBrowser.CanBrowse Directory does not exists. Dir: {0}", dir));
                return false;
            }
            foreach (IMassStorageInterpreter interpreter in massStorageFileInterpreters)
            {
                List<string> defaultRecordDataFolders = new List<string> { Path.GetFullPath(dir) };
                AddAllDefaultDirectories(dir, interpreter.DefaultRecordDirectories, defaultRecordDataFolders);
                foreach (string recData in defaultRecordDataFolders)
                {
                    if (Directory.Exists(recData))
                    {
                        List<string> extensions = interpreter.RecordFileExtensions ?? new List<string> { "*" };
                        foreach (string ext in extensions)
                        {
                            DirectoryInfo dirInfo = new DirectoryInfo(recData);
                            foreach (var currentFile in dirInfo.GetFiles("*." + ext))
                            {
                                try
                                {
                                    DeviceRecordData.MassStorageQuality q = interpreter.CanParse(currentFile.FullName);
                                    if (q == DeviceRecordData.MassStorageQuality.Ok || q == DeviceRecordData.MassStorageQuality.MassStorageEmpty)
                                    {
                                        return true;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
			return false;
		}

		/// <summary>
		/// BeginInvoke followed at once by EndInvoke blocks the caller until DoWork finishes, so
		/// Browse returns the complete result; it also waits for the instance lock if another
		/// browse is running.
		/// </summary>
		public MassStorageBrowseEventArgs Browse(string dir)
		{
			OnExecuteBrowseDelegate dlg = DoWork;
			IAsyncResult ar = dlg.BeginInvoke(dir, null, null);
			return dlg.EndInvoke(ar);
		}

		/// <summary>
		/// Returns at once; each call starts its own DoWork, and these run one after another
		/// because of the instance lock.
		/// </summary>
		public void BeginBrowse(string dir)
		{
			if (OnBrowseCompleted == null)
			{
				Logger.Fatal("BeginBrowse OnBrowseCompleted is null!");
				throw new NullReferenceException("You must initialize OnBrowseCompleted before enter.");
			}
			OnExecuteBrowseDelegate dlg = DoWork;
			// The delegate is passed as the async state, but WaitAndFireEvent reads the delegate
			// from the AsyncResult instead.
			dlg.BeginInvoke(dir, WaitAndFireEvent, dlg);
		}

		public override string ToString()
		{
			// List<T>.ToString does not list the items, so this shows only the collection's type
			// name.
			return string.Format("MassStorageFileInterpreters: {0}", massStorageFileInterpreters);
		}
	}
}
