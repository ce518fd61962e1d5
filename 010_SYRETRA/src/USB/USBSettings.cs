using System;

namespace Jalvirio.DeviceAccess.Transport.USB
{
    /// <summary>
    /// Identifies a USB device: the device interface class, vendor id, product id and, once found, its device path.
    /// </summary>
    public class USBSettings
    {
        public USBSettings(Guid guidClass, int vid, int pid)
            : this(guidClass, vid, pid, null)
        {
        }

        public USBSettings(Guid guidClass, int vid, int pid, string path)
        {
            GuidClass = guidClass;
            Vid = vid;
            Pid = pid;
            Path = path;
        }

        public Guid GuidClass { get; private set; }
        public int Vid { get; private set; }
        public int Pid { get; private set; }
        public string Path { get; set; }

        public override string ToString()
        {
            return string.Format("GuidClass: {0}, Vid: {1}, Pid: {2}, Path: {3}", GuidClass, Vid, Pid, Path);
        }
    }
}
