/*
 * Describes an SD card import job for the device access service, carrying the online connection
 * settings, the memory card files to read and the readout options, all fixed by the constructor.
 */
namespace Jalvirio.Fdm.Common.DeviceAccessService.Jobs
{
    using System.Collections.Generic;
    using Interfaces.DeviceAccessService;
    using Interfaces.Events;

    internal class ReadDataFromOnlineSdCardJob : IDeviceAccessJob
    {
        private readonly IList<MemoryCardFile> _files;        

        public ReadDataFromOnlineSdCardJob(IOnlineCommunicationSetting settings, IList<MemoryCardFile> files, ReadoutOptions options)
        {
            // The list reference is stored as passed, not copied, so Files hands back the caller's
            // own list and any later changes to it show through.
            _files = files;

            Settings = settings;
            Options = options;
        }

        public DeviceAccessJobType JobType
        {
            get { return DeviceAccessJobType.SdCardImport; }
        }

        public IOnlineCommunicationSetting Settings
        {
            get; 
            private set;
        }

        public IList<MemoryCardFile> Files
        {
            get { return _files; }
        }

        public ReadoutOptions Options
        {
            get; private set;
        }
    }
}
