// Stand-in for a recorder on TCP, the device that 039's online read-out, 017's device-access service, 008's
// recorder clients and 046's batch read-out talk to. No recorder is attached to this machine: this console program
// listens on 127.0.0.1 and answers the PCW requests as a recorder does, from the program name, version, serial
// number, tag, channels and values it is given (command line or a file of key=value lines). A program name ELU...
// plays an Ecograph, which is read out whole (identity, configuration, record data); GM... a Memograph M as far as
// it identifies itself. Written from the protocol its callers read, not from the project's classes:
//   frame       SOH, address (two digits), STX, data, ETX, BCC; data bytes 0x01-0x15 and 0xFF go as 0xFF, byte|0x80;
//               BCC is the XOR of the data as sent and ETX. Every request is answered in the recorder's own address.
//   EOT '$'     ends a transfer (no answer); ACK asks for a transfer's next block, NAK for the last one again.
//   V...        identity; TAG, R1000..., RU_NAME... the tag; DB the configuration's number (0, its only one);
//               DI whether values are stored ("1"/"0"); DD deletes them (no answer).
//   DK / DA     the configuration / record data, in blocks of 256 bytes: 'D' (more follows) or 'F' (last), the
//               block number (0-9, counting on) and the bytes, laid out as the Ecograph's storage interpreter reads them.
//   KEEPALIVE and requests it doesn't know get no answer.
// With --trigger host:port it sends instead a recorder's batch-end message READOUT;serial;batch and prints the answer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PcwRecorder
{
    /// <summary>An analog channel: name, unit, range, decimals and the values it recorded, one per interval.</summary>
    public sealed class RecorderChannel
    {
        /// <summary>Raw values span the range in this many steps.</summary>
        internal const int Resolution = 10000;

        public string Name { get; set; }
        public string Unit { get; set; }
        public double Lower { get; set; }
        public double Upper { get; set; }
        public int Decimals { get; set; }
        public List<double> Values { get; } = new List<double>();

        /// <summary>name;unit;lower;upper;decimals;value,value,...</summary>
        internal static RecorderChannel Parse(string text)
        {
            var parts = text.Split(';');
            if (parts.Length < 5 || parts.Length > 6)
            {
                throw new FormatException("channel: name;unit;lower;upper;decimals;value,value,... expected, got: " + text);
            }
            var channel = new RecorderChannel
            {
                Name = parts[0], Unit = parts[1], Lower = Number(parts[2]), Upper = Number(parts[3]),
                Decimals = int.Parse(parts[4], CultureInfo.InvariantCulture)
            };
            if (parts.Length == 6 && parts[5].Trim().Length > 0)
            {
                channel.Values.AddRange(parts[5].Split(',').Select(Number));
            }
            if (channel.Upper <= channel.Lower || channel.Values.Any(v => Math.Abs(channel.Raw(v)) > 32000))
            {
                throw new FormatException("channel " + channel.Name + ": the range must rise and hold its values (up to three times its width beyond it)");
            }
            return channel;
        }

        internal static double Number(string text) => double.Parse(text.Trim(), CultureInfo.InvariantCulture);

        internal int Raw(double value) => (int)Math.Round((value - Lower) * Resolution / (Upper - Lower));

        internal int Scaled(double value) => (int)Math.Round(value * Math.Pow(10, Decimals));
    }

    /// <summary>What the recorder is and holds, read from key=value lines or --key value arguments.</summary>
    public sealed class RecorderSettings
    {
        public int Port { get; set; } = 8000;
        public byte Address { get; set; } = 1;
        public string Program { get; set; }
        public string Version { get; set; } = "01.00.00";
        public string Serial { get; set; }
        public string Tag { get; set; }
        public string Options { get; set; } = "0000000000000000";
        /// <summary>Time of the first value; by default the values end now.</summary>
        public DateTime? Start { get; set; }
        /// <summary>Seconds between two values.</summary>
        public int Interval { get; set; } = 60;
        public List<RecorderChannel> Channels { get; } = new List<RecorderChannel>();
        /// <summary>host:port of the read-out listener a batch-end message goes to.</summary>
        public string Trigger { get; set; }
        public string Batch { get; set; }

        public static RecorderSettings Parse(IEnumerable<string> lines)
        {
            var settings = new RecorderSettings();
            foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0 && l[0] != '#'))
            {
                int split = line.IndexOf('=');
                if (split <= 0)
                {
                    throw new FormatException("key=value expected, got: " + line);
                }
                settings.Set(line.Substring(0, split).Trim().ToLowerInvariant(), line.Substring(split + 1).Trim());
            }
            return settings;
        }

        /// <summary>--key value ...; --file path reads key=value lines from a file.</summary>
        public static RecorderSettings FromArguments(string[] args)
        {
            var lines = new List<string>();
            for (int i = 0; i < args.Length; i += 2)
            {
                if (!args[i].StartsWith("--", StringComparison.Ordinal) || i + 1 >= args.Length)
                {
                    throw new FormatException("--key value expected, got: " + args[i]);
                }
                if (args[i] == "--file")
                {
                    lines.AddRange(File.ReadAllLines(args[i + 1]));
                }
                else
                {
                    lines.Add(args[i].Substring(2) + "=" + args[i + 1]);
                }
            }
            return Parse(lines);
        }

        private void Set(string key, string value)
        {
            switch (key)
            {
                case "port": Port = int.Parse(value, CultureInfo.InvariantCulture); break;
                case "address": Address = byte.Parse(value, CultureInfo.InvariantCulture); break;
                case "program": Program = value; break;
                case "version": Version = value; break;
                case "serial": Serial = value; break;
                case "tag": Tag = value; break;
                case "options": Options = value; break;
                case "start": Start = DateTime.ParseExact(value, new[] { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None); break;
                case "interval": Interval = int.Parse(value, CultureInfo.InvariantCulture); break;
                case "channel": Channels.Add(RecorderChannel.Parse(value)); break;
                case "trigger": Trigger = value; break;
                case "batch": Batch = value; break;
                default: throw new FormatException("unknown key: " + key);
            }
        }

        internal bool IsMemographM => Program.StartsWith("GM", StringComparison.Ordinal);

        internal void Validate()
        {
            if (string.IsNullOrEmpty(Program) || Program.Length > 8)
            {
                throw new FormatException("program: the recorder's program name, up to 8 characters (ELU... an Ecograph, GM... a Memograph M)");
            }
            if (string.IsNullOrEmpty(Serial) || Serial.Length > (IsMemographM ? 13 : 8))
            {
                throw new FormatException("serial: the recorder's serial number, up to " + (IsMemographM ? 13 : 8) + " characters");
            }
            if (Tag == null)
            {
                throw new FormatException("tag: the recorder's name");
            }
            if (Channels.Count > 6 || Channels.Select(c => c.Values.Count).Distinct().Count() > 1 || Interval <= 0)
            {
                throw new FormatException("channel: up to 6, each with as many values; interval: seconds, above 0");
            }
        }
    }

    /// <summary>The recorder: answers PCW requests on 127.0.0.1:port, one thread a connection.</summary>
    public sealed class Recorder : IDisposable
    {
        private const byte SOH = 0x01, STX = 0x02, ETX = 0x03, EOT = 0x04, ACK = 0x06, NAK = 0x15, Escape = 0xFF;
        private const int BlockSize = 256;
        private const int SetsPerBlock = 60;
        private const byte GroupNumber = 1;
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        private static readonly DateTime Epoch = new DateTime(1984, 1, 1);

        private readonly RecorderSettings settings;
        private readonly DateTime start;
        private readonly TcpListener listener;
        private readonly List<string> requests = new List<string>();
        private readonly List<TcpClient> clients = new List<TcpClient>();

        /// <param name="port">the port to listen on; 0 takes a free one (see <see cref="Port"/>).</param>
        public Recorder(RecorderSettings settings, int port)
        {
            settings.Validate();
            this.settings = settings;
            int count = settings.Channels.Count > 0 ? settings.Channels[0].Values.Count : 0;
            var now = DateTime.Now;
            start = settings.Start ?? now.AddTicks(-(now.Ticks % TimeSpan.FromSeconds(settings.Interval).Ticks))
                .AddSeconds(-settings.Interval * Math.Max(0, count - 1));
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>The requests received so far, as text, in order.</summary>
        public List<string> Requests
        {
            get { lock (requests) return requests.ToList(); }
        }

        public TextWriter Log { get; set; } = TextWriter.Null;

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Stop();
            lock (clients)
            {
                clients.ForEach(c => c.Close());
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    lock (clients)
                    {
                        clients.Add(client);
                    }
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            Log.WriteLine("connected: " + client.Client.RemoteEndPoint);
            var transfer = new Transfer();
            try
            {
                using (client)
                {
                    var stream = client.GetStream();
                    int b;
                    while ((b = stream.ReadByte()) >= 0)
                    {
                        switch (b)
                        {
                            case SOH:
                                string request = ReadFrame(stream);
                                if (request != null)
                                {
                                    lock (requests)
                                    {
                                        requests.Add(request);
                                    }
                                    Log.WriteLine("<- " + request);
                                    Send(stream, AnswerTo(request, transfer));
                                }
                                break;
                            case EOT:
                                stream.ReadByte(); // '$'
                                transfer.End();
                                Log.WriteLine("<- EOT $ (end of transfer)");
                                break;
                            case ACK:
                                Send(stream, transfer.Next());
                                break;
                            case NAK:
                                Send(stream, transfer.Last);
                                break;
                        }
                    }
                }
            }
            catch (IOException)
            {
                // the caller reset the connection
            }
            catch (ObjectDisposedException)
            {
            }
            Log.WriteLine("disconnected");
        }

        /// <summary>Reads a frame after its SOH; null if it is broken (no answer then, as on a noisy line).</summary>
        private string ReadFrame(Stream stream)
        {
            stream.ReadByte();
            stream.ReadByte(); // the address asked for
            if (stream.ReadByte() != STX)
            {
                Log.WriteLine("<- frame without STX, ignored");
                return null;
            }
            var data = new List<byte>();
            byte bcc = ETX;
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != ETX)
            {
                bcc ^= (byte)b;
                data.Add((byte)b);
            }
            if (stream.ReadByte() != bcc)
            {
                Log.WriteLine("<- frame with a wrong BCC, ignored");
                return null;
            }
            var unescaped = new List<byte>();
            for (int i = 0; i < data.Count; i++)
            {
                unescaped.Add(data[i] == Escape && i + 1 < data.Count ? (byte)(data[++i] == Escape ? Escape : data[i] ^ 0x80) : data[i]);
            }
            return Latin1.GetString(unescaped.ToArray());
        }

        private byte[] AnswerTo(string request, Transfer transfer)
        {
            if (request.StartsWith("V", StringComparison.Ordinal))
            {
                return Latin1.GetBytes(Identity());
            }
            if (request == "TAG" || request.StartsWith("R1000", StringComparison.Ordinal) || request.StartsWith("RU_NAME", StringComparison.Ordinal))
            {
                return Latin1.GetBytes("0" + settings.Tag);
            }
            if (settings.IsMemographM)
            {
                return null;
            }
            if (request.StartsWith("DB", StringComparison.Ordinal))
            {
                return Latin1.GetBytes("00"); // its configuration, the only one, is number 0
            }
            if (request.StartsWith("DI", StringComparison.Ordinal))
            {
                return Latin1.GetBytes(settings.Channels.Any(c => c.Values.Count > 0) ? "1" : "0");
            }
            if (request.StartsWith("DD", StringComparison.Ordinal))
            {
                lock (settings)
                {
                    settings.Channels.ForEach(c => c.Values.Clear()); // the values read out are deleted; DD has no answer
                }
                Log.WriteLine("   values deleted");
                return null;
            }
            if (request.StartsWith("DK", StringComparison.Ordinal))
            {
                return transfer.Begin(Configuration());
            }
            if (request.StartsWith("DA", StringComparison.Ordinal))
            {
                lock (settings)
                {
                    return transfer.Begin(Data());
                }
            }
            return null;
        }

        private void Send(Stream stream, byte[] message)
        {
            if (message == null)
            {
                return;
            }
            var frame = new List<byte> { SOH, (byte)('0' + settings.Address / 10), (byte)('0' + settings.Address % 10), STX };
            byte bcc = ETX;
            foreach (var b in message)
            {
                var sent = b > 0 && b <= NAK || b == Escape ? new[] { Escape, (byte)(b | 0x80) } : new[] { b };
                foreach (var s in sent)
                {
                    bcc ^= s;
                    frame.Add(s);
                }
            }
            frame.Add(ETX);
            frame.Add(bcc);
            stream.Write(frame.ToArray(), 0, frame.Count);
            Log.WriteLine("-> " + (message.All(b => b >= 0x20 && b < 0x7F) ? Latin1.GetString(message) : message.Length + " bytes"));
        }

        /// <summary>The V answer: return code, program, version, CPU (serial) number and options, in the layout of the device.</summary>
        private string Identity()
        {
            var s = settings;
            return s.IsMemographM
                ? "0" + Pad(s.Program, 8) + "V0" + Pad(s.Version, 15) + Pad(s.Serial, 13) + Pad(s.Options, 16)
                : "0" + Pad(s.Program, 8) + Pad("V" + s.Version, 9) + Pad(s.Serial, 8) + Pad(s.Options, 16);
        }

        /// <summary>The configuration: general block, a block a channel, one unused digital input, one group of all channels, no messages.</summary>
        private byte[] Configuration()
        {
            var s = settings;
            var image = new List<byte> { 0x05 };
            image.AddRange(Block(0x10, 0, Text(s.Program, 8), Text("V" + s.Version, 10), Text(s.Serial, 8), Text(s.Tag, 20),
                U16(s.Channels.Count), U16(1), U16(0), U16(0), U16(0), U16(0), // analog and digital channels, limits, messages
                U16(0), U16(RecorderChannel.Resolution),                        // range norm begin, end
                U16(0x8001), U16(0x7FFE), U16(0x8002), U16(0x7FFF), U16(0x8003), // under/over range limits and ids, invalid id
                new byte[12]));
            for (int i = 0; i < s.Channels.Count; i++)
            {
                var c = s.Channels[i];
                image.AddRange(Block(0x11, (byte)(i + 1), U16(1), Text(c.Name, 10), Text(c.Unit, 6), U16(c.Decimals), U16(1), U16(0), new byte[14], // active, no KKS code
                    U32(c.Scaled(c.Lower)), U32(c.Scaled(c.Upper)), U32(c.Scaled(c.Lower)), U32(c.Scaled(c.Upper)), // scale, zoom
                    U32(0), U16(RecorderChannel.Resolution), U16(0), Text(string.Empty, 6), new byte[12]));      // filter, resolution, no integration
            }
            image.AddRange(Block(0x12, 0, U16(0), new byte[24], U16(0), U16(0), new byte[6], U16(0), U16(0), new byte[12], U16(0), U16(0), U16(0), new byte[12]));
            var numbers = Enumerable.Range(0, 6).SelectMany(i => U16(i < s.Channels.Count ? i + 1 : 0xFFFF)).ToArray();
            var modes = Enumerable.Range(0, 6).SelectMany(i => U16(i < s.Channels.Count ? 0 : 0xFFFF)).ToArray(); // average
            image.AddRange(Block(0x13, GroupNumber, U16(1), Text(s.Tag, 18), numbers, modes,
                Enumerable.Range(0, 6).SelectMany(i => U16(0xFFFF)).ToArray(), U16(0), new byte[12]));
            image.AddRange(Block(0x14, 0, new byte[12]));
            return image.ToArray();
        }

        /// <summary>The record data: blocks of data sets, each set the values of all channels at one time.</summary>
        private byte[] Data()
        {
            var channels = settings.Channels;
            int count = channels.Count > 0 ? channels[0].Values.Count : 0;
            var image = new List<byte>();
            for (int first = 0, id = 0; first < count; first += SetsPerBlock, id++)
            {
                int last = Math.Min(count, first + SetsPerBlock) - 1;
                var body = new List<byte> { SOH };
                body.AddRange(U16(id));
                body.AddRange(U16(0)); // length, set below
                body.Add(0); // standard time
                body.AddRange(U32(Seconds(first)));
                for (int i = first; i <= last; i++)
                {
                    var set = new List<byte>(Delta(i == first ? 0 : settings.Interval)) { (byte)(0x40 | GroupNumber) };
                    channels.ForEach(c => set.AddRange(U16(c.Raw(c.Values[i]))));
                    body.Add((byte)(set.Count + 2));
                    body.AddRange(set);
                    body.Add((byte)(set.Count + 2));
                }
                body.AddRange(U32(0));
                body.AddRange(U32(Seconds(last)));
                int length = body.Count + 4;
                body[3] = (byte)(length >> 8);
                body[4] = (byte)length;
                byte bcc = 0;
                body.ForEach(b => bcc ^= b);
                image.AddRange(body);
                image.Add(bcc);
                image.AddRange(U16(length));
                image.Add(ETX);
            }
            return image.ToArray();
        }

        private long Seconds(int index) => (long)(start.AddSeconds((double)index * settings.Interval) - Epoch).TotalSeconds;

        /// <summary>Seconds since the previous set: one byte up to 127, two up to 16383, else 0xC0 and four.</summary>
        private static byte[] Delta(int seconds) =>
            seconds < 0x80 ? new[] { (byte)seconds }
            : seconds < 0x4000 ? new[] { (byte)(0x80 | seconds >> 8), (byte)seconds }
            : new byte[] { 0xC0 }.Concat(U32(seconds)).ToArray();

        private static byte[] Block(byte id, byte number, params byte[][] content)
        {
            var bytes = content.SelectMany(c => c).ToArray();
            return new[] { id, number }.Concat(U16(bytes.Length + 4)).Concat(bytes).ToArray();
        }

        private static string Pad(string text, int length) => (text ?? string.Empty).PadRight(length).Substring(0, length);

        private static byte[] Text(string text, int length)
        {
            var bytes = new byte[length];
            var source = Latin1.GetBytes(text ?? string.Empty);
            Array.Copy(source, bytes, Math.Min(length, source.Length));
            return bytes;
        }

        private static byte[] U16(int value) => new[] { (byte)(value >> 8), (byte)value };

        private static byte[] U32(long value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        /// <summary>A configuration or data read-out in progress on one connection.</summary>
        private sealed class Transfer
        {
            private byte[] image;
            private int offset;
            private int number;

            public byte[] Last { get; private set; }

            public byte[] Begin(byte[] data)
            {
                image = data;
                offset = 0;
                number = 0;
                return Next();
            }

            public byte[] Next()
            {
                if (image == null)
                {
                    return null;
                }
                int count = Math.Min(BlockSize, image.Length - offset);
                bool more = offset + count < image.Length;
                Last = new[] { (byte)(more ? 'D' : 'F'), (byte)('0' + number % 10) }.Concat(image.Skip(offset).Take(count)).ToArray();
                offset += count;
                number++;
                if (!more)
                {
                    image = null;
                }
                return Last;
            }

            public void End()
            {
                image = null;
            }
        }
    }

    /// <summary>What a recorder sends at a batch's end to the read-out listener of the FDM Automatic service.</summary>
    public static class BatchEnd
    {
        public static string Message(string serial, string batch) => "READOUT;" + serial + ";" + batch;

        /// <summary>Sends the message to host:port and returns the answer (OK, UNKNOWN or ERROR) once the listener closes.</summary>
        public static string Send(string host, int port, string message)
        {
            using (var client = new TcpClient())
            {
                client.Connect(host, port);
                var stream = client.GetStream();
                var data = Encoding.ASCII.GetBytes(message);
                stream.Write(data, 0, data.Length);
                var answer = new StringBuilder();
                var buffer = new byte[64];
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    answer.Append(Encoding.ASCII.GetString(buffer, 0, count));
                }
                return answer.ToString();
            }
        }
    }

    public static class Program
    {
        private const string Usage =
            "usage: mono PcwRecorder.exe [--file recorder.txt] [--port 8000] [--address 1] --program ELU00001 [--version 01.02.03]\n" +
            "           --serial CPU47110 --tag \"Boiler 1\" [--start \"2026-03-01 08:00:00\"] [--interval 60]\n" +
            "           --channel \"Temp;C;0;100;1;42.5,43.0\" [--channel ...]\n" +
            "       mono PcwRecorder.exe --trigger 127.0.0.1:8001 --serial CPU47110 --batch \"Batch 7\"\n" +
            "A file holds the same keys as key=value lines (channel= once a channel).";

        public static int Main(string[] args)
        {
            try
            {
                var settings = RecorderSettings.FromArguments(args);
                if (settings.Trigger != null)
                {
                    int colon = settings.Trigger.LastIndexOf(':');
                    if (colon <= 0)
                    {
                        throw new FormatException("trigger: host:port expected, got: " + settings.Trigger);
                    }
                    Console.WriteLine(BatchEnd.Send(settings.Trigger.Substring(0, colon), int.Parse(settings.Trigger.Substring(colon + 1), CultureInfo.InvariantCulture),
                        BatchEnd.Message(settings.Serial, settings.Batch)));
                    return 0;
                }
                var recorder = new Recorder(settings, settings.Port) { Log = Console.Out };
                recorder.Start();
                Console.WriteLine("PCW recorder {0} {1} '{2}' at address {3} on 127.0.0.1:{4}", settings.Program, settings.Serial, settings.Tag, settings.Address, recorder.Port);
                Thread.Sleep(Timeout.Infinite);
                return 0;
            }
            catch (FormatException ex)
            {
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
