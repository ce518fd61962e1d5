using System;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// Holds information to be sent back when device data import event is fired.
    /// </summary>
    public class OnDataImportedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor used when data is positive, i.e. import was successful.
        /// </summary>
        /// <param name="path">Path to imported device data file.</param>
        public OnDataImportedEventArgs(string path)
        {
            Path = path;

            Key = ImportKeys.Ok;

            Data = new DeviceRecordDataEventArgs(0)
            {
                EventIndex = 0,
                EventCount = 0
            };

            Info = string.Empty;
        }

        /// <summary>
        /// Constructor used when data in negative, i.e. something went wrong with the import.
        /// </summary>
        /// <param name="key">The import instruction key of the instruction.</param>
        /// <param name="path">Path to imported device data file.</param>
        public OnDataImportedEventArgs(ImportKeys key, string path) : this(path)
        {
            Key = key;

            switch (Key)
            {
                case ImportKeys.None:
                case ImportKeys.Ok:
                    Data.ErrorKey = 0;
                    break;
                case ImportKeys.Canceled:
                case ImportKeys.NotEnoughSpace:
                case ImportKeys.UnSupportedDevice:
                case ImportKeys.UnSupportedFileFormat:
                case ImportKeys.UnknownFileFormat:
                case ImportKeys.GeneralError:
                case ImportKeys.CabFileNotFound:
                case ImportKeys.FileManipulated:
                case ImportKeys.PathNotFound:
                case ImportKeys.ConvertError:
                    Data.ErrorKey = DeviceAccess.Common.DeviceAccessCodes.ErrorNullOrEmpty;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }


        /// <summary>
        /// Constructor used when data in negative, i.e. something went wrong with the import.
        /// </summary>
        /// <param name="key">The import instruction key of the instruction.</param>
        /// <param name="path">Path to imported device data file.</param>
        /// <param name="error">Error message.</param>
        public OnDataImportedEventArgs(ImportKeys key, string path, string error) : this(key, path)
        {
            Data.ErrorMessage = error;
        }

        /// <summary>
        /// Constructor used when data is positive, i.e. import was successful.
        /// </summary>
        /// <param name="path">Path to imported device data file.</param>
        /// <param name="dc">Device Communication settings</param>
        public OnDataImportedEventArgs(string path, DeviceCommunication dc) : this(path)
        {
            CommSettings = dc;
        }

        /// <summary>
        /// The path to imported data.
        /// </summary>
        public string Path { get; internal set; }

        /// <summary>
        /// Additional information on the import. Empty by default.
        /// </summary>
        public string Info { get; internal set; }

        /// <summary>
        /// The key of the import process.
        /// </summary>
        public ImportKeys Key { get; internal set; }

        /// <summary>
        /// Device communication settings for the imported program.
        /// </summary>
        public DeviceCommunication CommSettings { get; internal set; }

        /// <summary>
        /// Holds the error key and message, if instruction was irregular.
        /// </summary>
        public DeviceRecordDataEventArgs Data { get; internal set; }
    }

}
