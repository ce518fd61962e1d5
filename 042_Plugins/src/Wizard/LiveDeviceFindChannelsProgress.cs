/*
 * Tracks one live device's channel search: its progress, whether the search is complete and
 * whether the device is connected. The constructor sets only the device and zero progress.
 */
using System;
using Jalvirio.Fdm.LiveDataInterfaces;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    public class LiveDeviceFindChannelsProgress
    {
        public LiveDeviceFindChannelsProgress(ILiveDevice liveDevice)
        {
            LiveDevice = liveDevice;
            Progress = 0;
        }

        public ILiveDevice LiveDevice { get; private set; }

        public float Progress { get; set; }

        public bool IsFindChannelsCompleted { get; set; }

        public bool IsConnected { get; set; }
    }
}
