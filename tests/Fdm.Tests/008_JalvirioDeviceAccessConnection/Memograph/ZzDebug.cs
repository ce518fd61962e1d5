using System;
using System.IO;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Xunit;
using Xunit.Abstractions;
namespace Fdm.Tests.DeviceAccessConnection
{
    public class ZzDebug
    {
        private readonly ITestOutputHelper o; public ZzDebug(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Dbg()
        {
            var m = typeof(MemographMStorageTests).GetMethod("WriteRecordFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            string file = (string)m.Invoke(null, null);
            var it = new MemographMStorageInterpreter();
            o.WriteLine("CanParse " + it.CanParse(file));
            IDeviceConfiguration c; 
            try { o.WriteLine("Cfg " + it.ParseConfiguration(file, out c) + " " + c); } catch (Exception e) { o.WriteLine(e.ToString()); }
            var rd = (MassStorageDeviceRecordData)Activator.CreateInstance(typeof(MassStorageDeviceRecordData), true);
            try { o.WriteLine("Data " + it.ParseRecordData(file, rd) + " " + rd.DataBlock.Count); foreach (var b in rd.DataBlock) o.WriteLine(b + " V" + b.Values.Count + " R" + b.Reports.Count + " M" + b.Messages.Count); } catch (Exception e) { o.WriteLine(e.ToString()); }
        }
    }
}
