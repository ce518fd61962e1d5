/*
 * Before record files from mass storage are parsed, checks whether any existing file is larger
 * than 6,000,000 bytes. If none is, or the data is online, the original files go straight to the
 * base parser with the online flag set. Otherwise every file is copied or split into a single
 * temporary directory, and that set is parsed with the online flag cleared. The temporary
 * directory is then deleted whatever the outcome. Any exception ends in a log entry and one
 * record-data event that carries an error key and an empty result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder
{
  public abstract class RecorderClientBase2 : RecorderClientBase
  {
    /// <summary>
    /// A file at or below the size threshold whose name starts with either prefix (ignoring case)
    /// is copied into the temporary directory without being renamed or split.
    /// </summary>
    private const string cSplittedFileStartTag = "Fdm_";
    private const string cSplittedFileStartTag1 = "FdmRecordData";
    private const string cSplittedDataFileExtension = ".dat";
    private const string cSplittedConfigFileExtension = ".set";
    /// <summary>
    /// Builds the base name for split output, for example "Fdm_" and "Data01" give
    /// "Fdm_Data01_RecordData".
    /// </summary>
    private const string cSplittedFileName = "{0}{1}_RecordData";
    /// <summary>
    /// Split pieces are limited to 5,000,000 bytes. Only a file larger than 6,000,000 bytes starts
    /// the split path at all.
    /// </summary>
    private const int cMaxSplittedFileSize = 5000000;
    private const int cMaxAllowedFileSize = 6000000;

    protected RecorderClientBase2(IDeviceCommunication communication)
      : base(communication)
    {
    }

    protected RecorderClientBase2(string name)
      : base(name)
    {
    }

    protected RecorderClientBase2()
      : this(string.Empty)
    {
    }

    /// <summary>
    /// Überprüft die Record Daten
    /// </summary>
    /// <param name="recordBegin"></param>
    /// <param name="recordEnd"></param>
    /// <param name="recordFiles"></param>
    /// <param name="lastDataBlockKey"></param>
    /// <param name="userEventId"></param>
    /// <param name="isOnline"></param>
    protected override void DoParseMassStorageRecordData(DateTime recordBegin, DateTime recordEnd, Dictionary<string, DeviceClientException> recordFiles, string lastDataBlockKey, uint userEventId, bool isOnline)
    {
      // Example: offline with files of 4,000,000 and 7,000,000 bytes, the second exceeds the
      // threshold, so every file takes the split path. If neither exceeds it, the base parser is
      // called with true, even when isOnline was false.
      if (isOnline || !ExistsTooLargeFiles(recordFiles))
      {
        base.DoParseMassStorageRecordData(recordBegin, recordEnd, recordFiles, lastDataBlockKey, userEventId, true);
        return;
      }
      try
      {
        // Declared outside the inner try so the finally block can see it. Because it is an out
        // parameter, the temporary path is visible here even when splitting throws partway
        // through, so cleanup still happens.
        string splittedFilePath = null;
        try
        {
          Dictionary<string, DeviceClientException> files = SplitMassStorageFiles(recordFiles, out splittedFilePath);
          base.DoParseMassStorageRecordData(recordBegin, recordEnd, files, lastDataBlockKey, userEventId, false);
        }
        finally
        {
          // Removes the whole temporary directory recursively, including anything else stored in
          // it.
          DeleteSplittedMassStorageFiles(splittedFilePath);
        }
      }
      catch (Exception ex)
      {
        // Exceptions from splitting, parsing or cleanup are not rethrown. The listener receives a
        // single event (index 1 of 1) with ParserExceptionOccured and an empty
        // MassStorageDeviceRecordData.
        Logger.Error(string.Format("ReorderClientbase2.DoParseMassStorageRecordData Exception. Message: {0}", ex.Message));
        FireOnRecordDataChanged(new DeviceRecordDataEventArgs(userEventId)
        {
          ErrorKey = DeviceAccessCodes.ParserExceptionOccured,
          ErrorMessage = ex.Message,
          EventCount = 1,
          EventIndex = 1,
          Result = new MassStorageDeviceRecordData()
        });
      }
    }

    /// <summary>
    /// Überprüft ob die Daten Dateien zu groß sind
    /// </summary>
    /// <param name="recordFiles"></param>
    /// <returns></returns>
    private bool ExistsTooLargeFiles(Dictionary<string, DeviceClientException> recordFiles)
    {
      // A null or empty set counts as "nothing too large", which sends the caller down the direct
      // parse path.
      if (recordFiles == null || recordFiles.Count <= 0)
      {
        return false;
      }
      try
      {
        foreach (KeyValuePair<string, DeviceClientException> recordFile in recordFiles)
        {
          // Missing files are skipped. The comparison is strict, so a file of exactly 6,000,000
          // bytes is not too large.
          if (File.Exists(recordFile.Key) &&
              new FileInfo(recordFile.Key).Length > cMaxAllowedFileSize)
          {
            return true;
          }
        }
      }
      catch (Exception)
      {
      }
      // Also reached when any I/O exception occurs during the check, so a failed check leads to
      // unsplit parsing.
      return false;
    }

    /// <summary>
    /// Deletes splitted mass storage files and config files
    /// </summary>
    /// <param name="splittedFilePath"></param>
    private void DeleteSplittedMassStorageFiles(string splittedFilePath)
    {
      try
      {
        // Returns quietly when there is nothing to delete. Delete failures are swallowed so
        // cleanup never replaces the parse result or the reported error.
        if (string.IsNullOrEmpty(splittedFilePath) || !Directory.Exists(splittedFilePath))
        {
          return;
        }

        Directory.Delete(splittedFilePath, true);
      }
      catch (Exception)
      {
        //ignore
      }
    }

    /// <summary>
    /// Splits mass storage record data files into files less than 5 MB size.
    /// </summary>
    /// <param name="recordFiles"></param>
    /// <param name="splittedFilePath"></param>
    /// <returns>downloaded and splitted files</returns>
    private Dictionary<string, DeviceClientException> SplitMassStorageFiles(Dictionary<string, DeviceClientException> recordFiles, out string splittedFilePath)
    {
      // Every copied or split file for this call lands in this one shared temporary directory.
      splittedFilePath = MassStorageTempLocation.DeviceMassStorageTempPath;
      var splittedRecordFiles = new Dictionary<string, DeviceClientException>();
      foreach (KeyValuePair<string, DeviceClientException> recordFile in recordFiles)
      {
        long fileLength = new FileInfo(recordFile.Key).Length;
        string filenameWithoutExt = Path.GetFileNameWithoutExtension(recordFile.Key);
        if (filenameWithoutExt == null)
        {
          Logger.Error(string.Format("RecorderClientBase2.SplitMassStorageFiles Path.GetFileNameWithoutExtension == null. Key: {0} ", recordFile.Key));
          continue;
        }
        string storageFilePath = Path.GetDirectoryName(recordFile.Key);
        if (storageFilePath == null)
        {
          Logger.Error(string.Format("RecorderClientBase2.SplitMassStorageFiles Path.GetDirectoryName == null. Key: {0} ", recordFile.Key));
          continue;
        }

        // Created lazily, on the first file that passes the name checks. The re-check below skips
        // the file if the directory still does not exist.
        if (!Directory.Exists(splittedFilePath))
        {
          Directory.CreateDirectory(splittedFilePath);
        }

        if (!Directory.Exists(splittedFilePath))
        {
          Logger.Error(string.Format("RecorderClientBase2.SplitMassStorageFiles no temp directory available. Key: {0} ", recordFile.Key));
          continue;
        }

        // Only small files that already carry a prefix are copied unchanged, and their copy is
        // named with a ".dat" extension whatever the source extension was.
        if (fileLength <= cMaxAllowedFileSize)
        {
          if (filenameWithoutExt.StartsWith(cSplittedFileStartTag, StringComparison.OrdinalIgnoreCase) ||
            filenameWithoutExt.StartsWith(cSplittedFileStartTag1, StringComparison.OrdinalIgnoreCase))
          {
            string fnToCopy = Path.Combine(splittedFilePath, filenameWithoutExt + cSplittedDataFileExtension);
            // A name clash with an existing file in the temporary directory skips the source file
            // instead of overwriting it.
            if (File.Exists(fnToCopy))
            {
              Logger.Error(string.Format("RecorderClientBase2.SplitMassStorageFiles file already exist. File: {0} ", fnToCopy));
              continue;
            }
            File.Copy(recordFile.Key, fnToCopy);
            splittedRecordFiles.Add(fnToCopy, null);
            continue;
          }
        }

        //The mass storage file files have to be build with the right name [Fdm_<fileName>_RecordData.dat]
        filenameWithoutExt = filenameWithoutExt.ToLower();
        filenameWithoutExt = char.ToUpper(filenameWithoutExt[0]) + filenameWithoutExt.Substring(1);

        string resultFilename = string.Format(cSplittedFileName, cSplittedFileStartTag, filenameWithoutExt);
        string resultPath = Path.Combine(splittedFilePath, resultFilename + cSplittedDataFileExtension);
        // Sources from different directories can normalise to the same name, for example
        // "x/DATA.dat" and "y/data.dat". Only the first is kept.
        if (splittedRecordFiles.ContainsKey(resultPath))
        {
          continue;
        }

        //case file size > maximal mass storage size -> splitting file
        List<string> files = ((RecorderStorageInterpreter2)StorageInterpreter).SplitRecordDataFiles(storageFilePath,
            filenameWithoutExt, splittedFilePath, resultFilename, cMaxSplittedFileSize);
        files.ForEach(f => splittedRecordFiles.Add(f, null));
      }
      return splittedRecordFiles;
    }
  }
}
