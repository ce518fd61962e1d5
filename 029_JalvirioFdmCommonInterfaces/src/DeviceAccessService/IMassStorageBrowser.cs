/*
 * Declares browsing of a directory for device record information reported through an event;
 * CanBrowse lets callers test a directory before BeginBrowse.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.Events;

namespace Jalvirio.Fdm.Common.Interfaces.DeviceAccessService
{
    public interface IMassStorageBrowser
    {
        event EventHandler<DeviceRecordInfoEventArgs> DeviceRecordInfoBrowsed;

        bool IsInProgress { get; }

        void BeginBrowse(string directory);

        bool CanBrowse(string directory);
    }
}
