/*
 * Tests RecorderPortListener by sending batch-end messages from BatchEnd to it over loopback TCP
 * and checking each text answer and each reported event. A device must be added while the listener
 * runs before its read-out message gets "OK" and an event. An unregistered or removed device gets
 * "UNKNOWN", and a malformed message gets "ERROR". Events are raised on the listener's own thread,
 * so the test collects them under a lock and waits on a ManualResetEvent.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder;
using PcwRecorder;
using Xunit;

namespace Fdm.Tests.DeviceAccessConnection
{
    public class RecorderPortListenerTests
    {
        /// <summary>
        /// Binding to port 0 and stopping again yields a port number that was free a moment ago.
        /// </summary>
        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // The recorder stand-in sends the message as a recorder does at a batch's end and returns the answer.
        private static string Trigger(int port, string message)
        {
            // Attempts 0 to 19 retry after a SocketException; attempt 20 is excluded by the
            // filter, so its exception escapes. That makes 21 tries, with about two seconds of
            // sleeping in total.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return BatchEnd.Send("127.0.0.1", port, message);
                }
                catch (SocketException) when (attempt < 20)
                {
                    Thread.Sleep(100); // the listener thread is still binding
                }
            }
        }

        [Fact]
        public void ReadoutOfRegisteredDeviceIsAcceptedAndReported()
        {
            int port = FreePort();
            var received = new List<DevicePortEventArgs>();
            var reported = new ManualResetEvent(false);
            using (var listener = new RecorderPortListener(port))
            {
                // The handler runs on the listener's thread, so it adds to the list under the same
                // lock the asserts use, then signals the waiting test.
                Assert.True(listener.Start((sender, e) => { lock (received) received.Add(e); reported.Set(); }));
                // Add succeeds only after Start, as DevicesCanOnlyBeAddedWhileRunning shows.
                Assert.True(listener.Add(new List<string> { "RSG45-0815" }));

                Assert.Equal("OK", Trigger(port, BatchEnd.Message("RSG45-0815", "Batch 7")));
                // The event may arrive after "OK" has been answered, so the test waits up to ten
                // seconds before it reads the list.
                Assert.True(reported.WaitOne(10000));
                lock (received)
                {
                    Assert.Single(received);
                    Assert.True(received[0].Succeeded);
                    // The reported message keeps the READOUT prefix, the device name and the
                    // batch, joined by semicolons.
                    Assert.Equal("READOUT;RSG45-0815;Batch 7", received[0].Message);
                }

                // A device nobody registered, and messages that are no read-out trigger, raise no read-out.
                Assert.Equal("UNKNOWN", Trigger(port, BatchEnd.Message("OTHER-1", "Batch 7")));
                // READOUT without a batch part is rejected as ERROR, just like a message with an
                // unknown prefix on the next line.
                Assert.Equal("ERROR", Trigger(port, "READOUT;RSG45-0815"));
                Assert.Equal("ERROR", Trigger(port, "STATUS;RSG45-0815;Batch 7"));

                // Once removed, the device is unknown.
                listener.Remove(new List<string> { "RSG45-0815" });
                Assert.Equal("UNKNOWN", Trigger(port, BatchEnd.Message("RSG45-0815", "Batch 8")));
                lock (received)
                {
                    // Still a single event: none of the rejected, unknown or removed messages
                    // raised one.
                    Assert.Single(received);
                }
            }
        }

        [Fact]
        public void DevicesCanOnlyBeAddedWhileRunning()
        {
            using (var listener = new RecorderPortListener(FreePort()))
            {
                // Add before Start returns false rather than throwing.
                Assert.False(listener.Add(new List<string> { "A" }));
            }
        }
    }
}
