/*
 * Runs the live-data server and client together over loopback against a scripted PCW recorder
 * stub, and also parses live-message frames in memory. The first four tests start a server on a
 * free port and connect to it, from a LiveDataClient or a raw socket. The client tests turn the
 * client's events into blocking queues that Next drains with a timeout, so the order of events
 * drives the assertions. The Recorder stub answers PCW frames from fixed replies and records each
 * value it sends in Sent, which lets a test tie a received value to the recorder that produced it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Jalvirio.Fdm.LiveDataClients;
using Jalvirio.Fdm.LiveDataInterfaces;
using Jalvirio.Fdm.LiveDataServers;
using Xunit;

namespace Fdm.Tests.LiveDataServers
{
    // PCWProtocolAdapter is one instance for the process: the recorder here has address 1, as in the PCW communication tests.
    [Collection("PCW protocol adapter")]
    public class LiveDataServerTests
    {
        /// <summary>
        /// Frame control bytes of the PCW serial framing that Serve reads and writes.
        /// </summary>
        private const byte SOH = 0x01, STX = 0x02, ETX = 0x03;

        // A PCW recorder on 127.0.0.1: two channels, channel 0 an active analog one whose value rises by one on every read.
        private sealed class Recorder : IDisposable
        {
            /// <summary>
            /// Port 0 lets the operating system pick a free port, which Port reads back once Start
            /// has bound it.
            /// </summary>
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            /// <summary>
            /// Every accepted connection is kept so Dispose can close them. It is locked because
            /// the accept thread adds to it while the test thread may be disposing.
            /// </summary>
            private readonly List<TcpClient> clients = new List<TcpClient>();
            /// <summary>
            /// The next value handed out for RV000. It is only touched from serve threads.
            /// </summary>
            private double value;

            /// <summary>
            /// The start value lets two recorders in one test be told apart. With the default,
            /// values run 10, 11, 12 and so on.
            /// </summary>
            public Recorder(double firstValue = 10)
            {
                value = firstValue;
                listener.Start();
                // The accept loop runs on a background thread and ends when listener.Stop in
                // Dispose makes AcceptTcpClient throw SocketException. Each connection then gets
                // its own serve thread.
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            var client = listener.AcceptTcpClient();
                            lock (clients) clients.Add(client);
                            new Thread(() => Serve(client)) { IsBackground = true }.Start();
                        }
                    }
                    catch (SocketException)
                    {
                    }
                }) { IsBackground = true }.Start();
            }

            public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

            /// <summary>
            /// Holds every value Answer has sent, in order, so a test can check that a value the
            /// client reports came from this recorder.
            /// </summary>
            public ConcurrentQueue<double> Sent { get; } = new ConcurrentQueue<double>();

            // Closes every connection, as a recorder that is switched off.
            public void Dispose()
            {
                listener.Stop();
                lock (clients) clients.ForEach(c => c.Close());
            }

            /// <summary>
            /// Maps a request's data string to a fixed reply. The MCH000 reply holds the name,
            /// unit, decimal places and upper zoom that the first test later reads back from the
            /// found channel. Any command not listed gets "0".
            /// </summary>
            private string Answer(string command)
            {
                switch (command)
                {
                    case "MANZ": return "02";
                    case "MCH000": return "0A;Flow;l/s;1;RV000;0;0;0.0;100.0";
                    case "MCH001": return "1";
                    case "RV000":
                        // The post-increment returns the current value and bumps it for the next
                        // read. Starting at 10, the first reply is "010.00" and the next is
                        // "011.00".
                        var v = value++;
                        Sent.Enqueue(v);
                        return "0" + v.ToString("0.0", CultureInfo.InvariantCulture) + "0";
                    default: return "0";
                }
            }

            /// <summary>
            /// Reads request frames until the connection ends and writes one reply frame per
            /// request. The reply echoes the request's two address bytes.
            /// </summary>
            private void Serve(TcpClient client)
            {
                try
                {
                    var stream = client.GetStream();
                    while (true)
                    {
                        // SOH ADR1 ADR2 STX data ETX BCC
                        var header = new byte[4];
                        for (int i = 0; i < 4; i++) header[i] = ReadByte(stream);
                        var data = new List<byte>();
                        for (var b = ReadByte(stream); b != ETX; b = ReadByte(stream)) data.Add(b);
                        // Consumes the request's block check byte without checking it.
                        ReadByte(stream);

                        var answer = Encoding.ASCII.GetBytes(Answer(Encoding.ASCII.GetString(data.ToArray())));
                        // The check byte starts at ETX and is XORed with each answer byte, so it
                        // covers the data and the ETX. For the answer "1" (0x31), it is 0x03 ^
                        // 0x31 = 0x32.
                        byte bcc = ETX;
                        foreach (var b in answer) bcc ^= b;
                        var frame = new byte[] { SOH, header[1], header[2], STX }.Concat(answer).Concat(new[] { ETX, bcc }).ToArray();
                        stream.Write(frame, 0, frame.Length);
                    }
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is EndOfStreamException)
                {
                }
            }

            /// <summary>
            /// Turns Stream.ReadByte's -1 at end of stream into an exception. This stops the
            /// unbounded read loops in Serve instead of letting them spin on -1.
            /// </summary>
            private static byte ReadByte(Stream stream)
            {
                int b = stream.ReadByte();
                if (b < 0) throw new EndOfStreamException();
                return (byte)b;
            }
        }

        /// <summary>
        /// Binds port 0 to get a free port from the system, then releases it so the server can bind
        /// that port.
        /// </summary>
        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Waits for the next queued event and fails the test with a message naming the event type
        /// if none arrives in time, instead of blocking forever.
        /// </summary>
        private static T Next<T>(BlockingCollection<T> events, int timeoutMs = 20000)
        {
            Assert.True(events.TryTake(out T item, timeoutMs), "no " + typeof(T).Name + " within " + timeoutMs + " ms");
            return item;
        }

        // The server started as the Automatic service's LiveDataManager starts it, the client created as the Visualization plug-in's VisuWizardState creates it.
        private static LiveDataServer StartServer(out int port)
        {
            port = FreePort();
            var server = new LiveDataServer();
            server.BeginStart(port);
            // BeginStart returns before the server listens, so this polls IsStarted up to 100
            // times 50 ms, five seconds in all.
            for (int i = 0; i < 100 && !server.IsStarted; i++) Thread.Sleep(50);
            Assert.True(server.IsStarted);
            return server;
        }

        /// <summary>
        /// Database id 7 is the DeviceId the tests expect back on found channels, values and
        /// device-state events.
        /// </summary>
        private static ILiveDevice Device(Recorder recorder)
        {
            return new LiveDevice(7, DeviceTypes.PC10F, "Boiler", "SN42")
            {
                Communication = new LiveTcpComSettings("127.0.0.1", (ushort)recorder.Port, 1)
            };
        }

        [Fact]
        public void ClientFindsTheChannelsReceivesTheLiveValuesAndIsToldOfItsDisconnect()
        {
            using (var recorder = new Recorder())
            {
                var server = StartServer(out int port);
                ILiveDataClient client = new LiveDataClient();
                // Client events are pushed into blocking collections so the test thread can wait
                // for each one in order through Next.
                var connections = new BlockingCollection<LiveConnectionData>();
                var found = new BlockingCollection<LiveChannelFoundData>();
                var values = new BlockingCollection<ILiveChannelData>();
                client.OnLiveServerConnectionChangedEvent += (s, e) => connections.Add(e.Data);
                client.OnLiveDeviceChannelFoundEvent += (s, e) => found.Add(e.Data);
                client.OnLiveDeviceDataUpdateEvent += (s, e) => { foreach (var v in e.Data.Next) values.Add(v); };
                try
                {
                    client.BeginConnect("127.0.0.1", (ushort)port);
                    Assert.True(Next(connections).IsConnected);

                    client.BeginFindChannels(Device(recorder));
                    var channels = new List<ILiveChannel>();
                    LiveChannelFoundData data;
                    // Channel-found events end with one whose Channel is null. That last event
                    // carries the progress of 100 and the canceled flag checked below.
                    while ((data = Next(found)).Channel != null)
                    {
                        Assert.Equal(7, data.DeviceId);
                        channels.Add(data.Channel);
                    }
                    Assert.Equal(100f, data.Progress);
                    Assert.False(data.IsCanceled);

                    Assert.Equal(new[] { 0, 1 }, channels.Select(c => c.Number));
                    var flow = channels[0];
                    Assert.True(flow.IsActive);
                    Assert.False(channels[1].IsActive);
                    Assert.Equal(ChannelTypes.Analog, flow.Type);
                    Assert.Equal("Flow", flow.Name);
                    Assert.Equal("l/s", flow.Unit);
                    Assert.Equal(1, flow.DecimalPlaces);
                    Assert.Equal(100f, flow.UpperZoom);
                    Assert.Equal("SN42", flow.Device.SerialNumber);

                    // Values arrive only after subscribing. Because the recorder raises its value
                    // on every read, a later value must be larger.
                    client.BeginSubscribe(new LiveChannelList(flow));
                    var first = Next(values);
                    var second = Next(values);
                    Assert.Equal(7, first.DeviceId);
                    Assert.Equal(0, first.ChannelNumber);
                    Assert.Equal(ValueStates.Ok, first.State);
                    Assert.True(second.Value > first.Value);
                    Assert.Contains(first.Value, recorder.Sent);
                    Assert.Contains(second.Value, recorder.Sent);

                    client.BeginDisconnect();
                    Assert.False(Next(connections).IsConnected);
                }
                finally
                {
                    // Cleanup runs even after a failed assertion. The recorder itself is disposed
                    // by the using block.
                    client.Dispose();
                    server.Close();
                }
            }
        }

        [Fact]
        public void ClientIsToldWhenTheRecorderStopsAnsweringAndCanMoveTheDeviceToAnotherConnection()
        {
            // The second recorder starts at 500, so its values are told apart from the first
            // recorder's 10, 11 and onward.
            using (var other = new Recorder(500))
            {
                // Not in a using block, because it is disposed partway through to stand for a
                // recorder that is switched off.
                var recorder = new Recorder();
                var server = StartServer(out int port);
                ILiveDataClient client = new LiveDataClient();
                var connections = new BlockingCollection<LiveConnectionData>();
                var states = new BlockingCollection<LiveDeviceConnectionData>();
                var values = new BlockingCollection<ILiveChannelData>();
                client.OnLiveServerConnectionChangedEvent += (s, e) => connections.Add(e.Data);
                client.OnLiveDeviceConnectionChangedEvent += (s, e) => states.Add(e.Data);
                client.OnLiveDeviceDataUpdateEvent += (s, e) => { foreach (var v in e.Data.Next) values.Add(v); };
                try
                {
                    client.BeginConnect("127.0.0.1", (ushort)port);
                    Assert.True(Next(connections).IsConnected);
                    var device = Device(recorder);
                    // Subscribes channel 0 directly, without searching for channels first.
                    client.BeginSubscribe(new LiveChannelList(new LiveChannel(0, true, device)));
                    Assert.Contains(Next(values).Value, recorder.Sent);

                    recorder.Dispose();
                    LiveDeviceConnectionData state;
                    // Other device-state events may come first and are skipped until the
                    // not-responding one arrives.
                    while ((state = Next(states)).InfoKey != ConnectInfoKeys.DeviceNotResponding)
                    {
                    }
                    Assert.Equal(7, state.DeviceId);
                    Assert.False(state.IsConnected);

                    // Points device 7 at the other recorder. Values of 500 or more can only come
                    // from it, so the loop below skips anything still queued from before the
                    // switch.
                    client.ChangeCommunication(device.DatabaseId, new LiveTcpComSettings("127.0.0.1", (ushort)other.Port, 1));
                    ILiveChannelData value;
                    while ((value = Next(values)).Value < 500)
                    {
                    }
                    Assert.Contains(value.Value, other.Sent);
                }
                finally
                {
                    client.Dispose();
                    server.Close();
                }
            }
        }

        [Fact]
        public void UnsubscribingOneChannelKeepsTheOtherChannelOfTheDeviceUpdatingForEveryListener()
        {
            using (var recorder = new Recorder())
            {
                var server = StartServer(out int port);
                ILiveDataClient client = new LiveDataClient();
                var connections = new BlockingCollection<LiveConnectionData>();
                var values = new BlockingCollection<ILiveChannelData>();
                var secondListener = new BlockingCollection<ILiveChannelData>();
                client.OnLiveServerConnectionChangedEvent += (s, e) => connections.Add(e.Data);
                client.OnLiveDeviceDataUpdateEvent += (s, e) => { foreach (var v in e.Data.Next) values.Add(v); };
                // Two handlers on the same event: both listeners must keep receiving channel 0
                // after the unsubscribe.
                client.OnLiveDeviceDataUpdateEvent += (s, e) => { foreach (var v in e.Data.Next) secondListener.Add(v); };
                try
                {
                    client.BeginConnect("127.0.0.1", (ushort)port);
                    Assert.True(Next(connections).IsConnected);
                    var device = Device(recorder);
                    var both = new LiveChannelList(new LiveChannel(0, true, device));
                    both.Add(new LiveChannel(1, true, device));
                    client.BeginSubscribe(both);
                    // Waits until channel 0 values are flowing before unsubscribing channel 1.
                    while (Next(values).ChannelNumber != 0)
                    {
                    }

                    client.BeginUnSubscribe(new LiveChannelList(new LiveChannel(1, true, device)));
                    // The pause lets updates already in flight arrive, and the drain throws them
                    // away. Only values sent after the unsubscribe are then checked.
                    Thread.Sleep(3000);
                    while (values.TryTake(out _))
                    {
                    }
                    Assert.Equal(0, Next(values, 5000).ChannelNumber);
                    Assert.Equal(0, Next(secondListener, 5000).ChannelNumber);
                }
                finally
                {
                    client.Dispose();
                    server.Close();
                }
            }
        }

        // A client that is gone with a reset (its process ended): the server's receive handles it (under Mono the
        // client's address can't be read any more) and the server goes on serving another client.
        [Fact]
        public void ServerHandlesAClientThatIsGoneWithAResetAndGoesOnServingAnother()
        {
            // Routes all NLog output into memory with a message-only layout so the test can look
            // for the server's exact log line. The previous configuration is restored in finally.
            var log = new NLog.Targets.MemoryTarget { Layout = "${message}" };
            var previous = NLog.LogManager.Configuration;
            var config = new NLog.Config.LoggingConfiguration();
            config.AddRuleForAllLevels(log);
            NLog.LogManager.Configuration = config;
            var server = StartServer(out int port);
            try
            {
                var gone = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                gone.Connect(IPAddress.Loopback, port);
                Thread.Sleep(300); // the server waits in a receive on it
                // A linger time of zero makes Close reset the connection instead of closing it
                // normally, which is what the server must handle.
                gone.LingerState = new LingerOption(true, 0);
                gone.Close();
                const string handled = "LiveDataServer.ReadCallback Error. Client connection not correctly closed";
                // Polls the log up to 100 times 50 ms for the server's handling message.
                for (int i = 0; i < 100 && !log.Logs.Contains(handled); i++) Thread.Sleep(50);
                Assert.Contains(handled, log.Logs);

                using (var other = new TcpClient())
                {
                    other.Connect(IPAddress.Loopback, port);
                    // Keeps Read from blocking forever if the server never answers.
                    other.ReceiveTimeout = 10000;
                    var request = new LiveMessageFactory().CreateRequestMessage(new LiveDisconnectData(true), LiveMessageKeys.ClientDisconnectRequest);
                    var stream = other.GetStream();
                    stream.Write(request.Data.ToArray(), 0, request.Data.Count);
                    var received = new List<byte>();
                    var buffer = new byte[1024];
                    // Reads until a whole live message has arrived, since a reply may come in
                    // several pieces. The reply carries the request's Uuid, which shows the server
                    // answered this second client.
                    while (!LiveMessage.IsComplete(received))
                    {
                        int n = stream.Read(buffer, 0, buffer.Length);
                        Assert.True(n > 0, "the server closed the connection");
                        received.AddRange(buffer.Take(n));
                    }
                    Assert.Equal(request.Uuid, new LiveMessage("server", received).Uuid);
                }
            }
            finally
            {
                server.Close();
                NLog.LogManager.Configuration = previous;
            }
        }

        /// <summary>
        /// Builds two frames back to back in one buffer. The second is parsed from the index where
        /// the first ended, and HasMore tells whether another frame follows.
        /// </summary>
        [Fact]
        public void FramesAreReadOneAfterAnotherFromOneBufferAndBytesThatAreNoFrameAreRefused()
        {
            var request = new LiveMessageFactory().CreateRequestMessage(new LiveDisconnectData(true), LiveMessageKeys.ClientDisconnectRequest);
            var answer = new LiveMessage(new List<byte> { 1 }, (byte)LiveMessageKeys.ClientConfirmationResponse, request.Uuid);
            var bytes = request.Data.Concat(answer.Data).ToList();

            Assert.True(LiveMessage.IsComplete(bytes));
            var first = new LiveMessage("peer", bytes);
            Assert.True(first.IsValid && first.HasMore());
            Assert.Equal((byte)LiveMessageKeys.ClientDisconnectRequest, first.Type);
            Assert.True(new LiveDisconnectData(first.Data).Disconnect);
            var second = new LiveMessage("peer", bytes, first.Index);
            Assert.True(second.IsValid);
            Assert.False(second.HasMore());
            Assert.Equal(request.Uuid, second.Uuid);
            Assert.Equal(new byte[] { 1 }, second.Data);

            // Without its last byte a frame is incomplete but still parseable, since more bytes
            // could complete it.
            var cut = request.Data.Take(request.Data.Count - 1).ToList();
            Assert.False(LiveMessage.IsComplete(cut));
            Assert.True(LiveMessage.IsParseable(cut));

            // A wrong final byte, or bytes that do not start a frame, make the data unparseable
            // and the message invalid.
            var badEnd = request.Data.ToList();
            badEnd[badEnd.Count - 1] = 0;
            Assert.False(LiveMessage.IsParseable(badEnd));
            Assert.False(new LiveMessage("peer", badEnd).IsValid);
            Assert.False(LiveMessage.IsParseable(new List<byte> { 0x55, 1, 2 }));
        }
    }
}
