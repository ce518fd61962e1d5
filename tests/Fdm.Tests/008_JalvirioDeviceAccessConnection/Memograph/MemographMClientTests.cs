/*
 * Checks that MemographMClient identifies a recorder played by the PcwRecorder Recorder over PCW
 * on the loopback address, and that it refuses one running another program. Identify starts a
 * recorder with a fixed version, serial and tag, connects, and runs Initialize. In its finally
 * block it copies the requests the recorder received into the caller's list, so that list is
 * filled even when Initialize throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using PcwRecorder;
using Xunit;

namespace Fdm.Tests.DeviceAccessConnection
{
    // A Memograph M identified over PCW/TCP: the recorder stand-in (stubs/PcwRecorder) plays it on 127.0.0.1.
    [Collection("PCW protocol adapter")]
    public class MemographMClientTests
    {
        // Identifies the recorder stand-in playing the given program; the requests it received are added to the list.
        private static IDeviceInfo Identify(string program, List<string> requests)
        {
            using (var recorder = new Recorder(RecorderSettings.Parse(new[] { "program=" + program, "version=02.01.00", "serial=CPU4711", "tag=Tank 7" }), 0))
            {
                recorder.Start();
                try
                {
                    using (var communication = new PCWEthernetCommunication("127.0.0.1", recorder.Port, 1, 3000, 3000, false, 1))
                    {
                        Assert.True(communication.Connect());
                        return new MemographMClient(communication).Initialize();
                    }
                }
                finally
                {
                    // Runs even when Initialize throws, which lets the refusal test inspect which
                    // requests were sent.
                    requests.AddRange(recorder.Requests);
                }
            }
        }

        [Fact]
        public void InitializeIdentifiesTheRecorderWithItsTagAndSubType()
        {
            var requests = new List<string>();

            IDeviceInfo info = Identify("GMA00001", requests);

            Assert.Equal("GMA00001", info.Name);
            // The version string "02.01.00" comes back as a four-part Version with revision 0.
            Assert.Equal(new Version(2, 1, 0, 0), info.Version);
            Assert.Equal("Tank 7", info.Tag);
            Assert.Equal(DeviceClientBase.DeviceTypeKeys.MemographM, info.DeviceType);
            Assert.Equal(DeviceClientBase.DeviceSubTypeKeys.MemoMA, info.DeviceSubType);
            // The exchange starts with KEEPALIVE and ends with TAG, so the tag is asked for last.
            Assert.Equal("KEEPALIVE", requests.First());
            Assert.Equal("TAG", requests.Last());
        }

        [Fact]
        public void RecorderOfAnotherProgramIsRefused()
        {
            var requests = new List<string>();

            Assert.Throws<DeviceClientException>(() => Identify("ELU00001", requests));
            // The program check happens before TAG is sent, so a refused recorder is never asked
            // for its tag.
            Assert.DoesNotContain("TAG", requests);
        }
    }
}
