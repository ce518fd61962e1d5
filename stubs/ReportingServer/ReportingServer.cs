// Stand-in for the reporting server, the BPI frame application (a Tomcat web server) that 014's
// BpiDashboardAccessService, 040's reporting plug-in and 015's ReportingSetting.Create reach. It can't be had here:
// this console program listens on localhost at the HTTP port of the Tomcat server.xml below its install folder (the
// one it is given, or the one it writes there) and answers the requests FDM makes, from the dashboards and database
// connections it is given (command line or a file of key=value lines) and the connections FDM posts, kept in memory.
// Written from what its callers send and read, not from the maker's server:
//   GET  /frame/ui                          200 while the server runs (FDM's "can connect" check)
//   GET  /frame/token?username=&usergroup=   a new token for that user, as text
//   GET  /frame/embedded?token=&target=...   the page of a target (a dashboard's by dashboard-uid; 404 if unknown)
//   GET  /BPIService/v1/connections?token=   <connectionList><dbconnection>host, port, userName, password, driver,
//                                            datasource, dbname, options, filename, project, profile</dbconnection>...
//   POST /BPIService/v1/connections/{project}/{datasource}   a <dbconnection> that replaces the one kept for them
//   GET  /BPIService/v1/dashboards/byaccessright?token=&userid=&role=&group=
//                                            <dashboardList><dashboard>name, objectUId, owner, modifiedAt,
//                                            isUserDashboard</dashboard>...: those the group may see
// A request that needs a token and brings none it handed out is refused (401). No dashboard is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace ReportingServer
{
    /// <summary>A dashboard: a user's own when it has an owner; seen by the user groups named, by all when none are.</summary>
    public sealed class Dashboard
    {
        public string Name { get; set; }
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string Owner { get; set; } = string.Empty;
        public string ModifiedAt { get; set; } = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        public List<string> Groups { get; } = new List<string>();

        /// <summary>name;owner;group,group,... (owner and groups may be left out)</summary>
        internal static Dashboard Parse(string text)
        {
            var parts = text.Split(';');
            if (parts[0].Trim().Length == 0 || parts.Length > 3)
            {
                throw new FormatException("dashboard: name;owner;group,group,... expected, got: " + text);
            }
            var dashboard = new Dashboard { Name = parts[0].Trim(), Owner = parts.Length > 1 ? parts[1].Trim() : string.Empty };
            if (parts.Length > 2)
            {
                dashboard.Groups.AddRange(parts[2].Split(',').Select(g => g.Trim()).Where(g => g.Length > 0));
            }
            return dashboard;
        }
    }

    /// <summary>The server's port (or install folder with its server.xml), dashboards and connections.</summary>
    public sealed class ServerSettings
    {
        internal static readonly string[] ConnectionFields =
            { "host", "port", "userName", "password", "driver", "datasource", "dbname", "options", "filename", "project", "profile" };

        public int? Port { get; set; }
        /// <summary>The install folder, where the first server.xml below it gives the port.</summary>
        public string Dir { get; set; }
        public List<Dashboard> Dashboards { get; } = new List<Dashboard>();
        /// <summary>dbconnection elements, one for each project and data source.</summary>
        public List<XElement> Connections { get; } = new List<XElement>();

        public static ServerSettings Parse(IEnumerable<string> lines)
        {
            var settings = new ServerSettings();
            foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0 && l[0] != '#'))
            {
                int split = line.IndexOf('=');
                if (split <= 0)
                {
                    throw new FormatException("key=value expected, got: " + line);
                }
                string value = line.Substring(split + 1).Trim();
                switch (line.Substring(0, split).Trim().ToLowerInvariant())
                {
                    case "port": settings.Port = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "dir": settings.Dir = value; break;
                    case "dashboard": settings.Dashboards.Add(Dashboard.Parse(value)); break;
                    case "connection": settings.Connections.Add(Connection(value)); break;
                    default: throw new FormatException("unknown key: " + line.Substring(0, split));
                }
            }
            return settings;
        }

        /// <summary>--key value ...; --file path reads key=value lines from a file.</summary>
        public static ServerSettings FromArguments(string[] args)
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

        /// <summary>project;datasource;profile;driver;host;port;dbname;userName;password (the last six may be left out)</summary>
        private static XElement Connection(string text)
        {
            var parts = text.Split(';');
            if (parts.Length < 3 || parts.Length > 9)
            {
                throw new FormatException("connection: project;datasource;profile;driver;host;port;dbname;userName;password expected, got: " + text);
            }
            var values = new[] { "project", "datasource", "profile", "driver", "host", "port", "dbname", "userName", "password" }
                .Zip(parts, (name, value) => new { name, value }).ToDictionary(p => p.name, p => p.value.Trim());
            return new XElement("dbconnection", ConnectionFields.Select(f => new XElement(f, values.TryGetValue(f, out string value) ? value : string.Empty)));
        }

        /// <summary>
        /// The port to listen on: with an install folder, that of the HTTP/1.1 connector of the first server.xml below
        /// it, where a given port is first written into its conf/server.xml; else the port given.
        /// </summary>
        internal int ServerPort()
        {
            if (Dir == null)
            {
                return Port ?? throw new FormatException("port or dir: the port to listen on, or the install folder of its server.xml");
            }
            if (Port != null)
            {
                Directory.CreateDirectory(Path.Combine(Dir, "conf"));
                new XElement("Server", new XElement("Service", new XAttribute("name", "Catalina"),
                    new XElement("Connector", new XAttribute("port", Port.Value), new XAttribute("protocol", "HTTP/1.1"))))
                    .Save(Path.Combine(Dir, "conf", "server.xml"));
            }
            string file = Directory.GetFiles(Dir, "server.xml", SearchOption.AllDirectories).FirstOrDefault()
                          ?? throw new FormatException("dir: no server.xml below " + Dir + "; give a port to write one");
            var connector = XDocument.Load(file).Descendants("Connector").FirstOrDefault(c => (string)c.Attribute("protocol") == "HTTP/1.1");
            return int.Parse((string)connector?.Attribute("port") ?? throw new FormatException(file + ": no HTTP/1.1 connector"), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The reporting server: answers on localhost:port, one request after another.</summary>
    public sealed class Server : IDisposable
    {
        private readonly ServerSettings settings;
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> tokens = new Dictionary<string, string>();

        public Server(ServerSettings settings)
        {
            this.settings = settings;
            Port = settings.ServerPort();
            listener.Prefixes.Add("http://localhost:" + Port + "/");
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
        }

        public int Port { get; }

        public TextWriter Log { get; set; } = TextWriter.Null;

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return; // stopped
                }
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Log.WriteLine("error: " + ex.Message);
                    context.Response.Abort();
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var query = request.QueryString;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            Log.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery);

            int status = 200;
            string type = "text/html";
            string answer;
            lock (settings)
            {
                if (path == "/frame/ui")
                {
                    answer = Page("BPI frame application", "Reporting server stand-in on port " + Port);
                }
                else if (path == "/frame/token" && !string.IsNullOrEmpty(query["username"]))
                {
                    answer = Guid.NewGuid().ToString("N");
                    tokens[answer] = query["username"];
                    type = "text/plain";
                }
                else if (request.HttpMethod == "POST" && path.StartsWith("/BPIService/v1/connections/", StringComparison.Ordinal) && path.Split('/').Length == 6)
                {
                    answer = Store(XElement.Parse(body), Uri.UnescapeDataString(path.Split('/')[4]), Uri.UnescapeDataString(path.Split('/')[5]));
                    type = "application/xml";
                }
                else if (query["token"] == null || !tokens.ContainsKey(query["token"]))
                {
                    status = 401;
                    answer = Page("Unauthorized", "no valid token");
                }
                else if (path == "/frame/embedded")
                {
                    answer = Embedded(query["target"], query["dashboard-uid"], tokens[query["token"]], ref status);
                }
                else if (path == "/BPIService/v1/connections" && request.HttpMethod == "GET")
                {
                    answer = new XElement("connectionList", settings.Connections).ToString();
                    type = "application/xml";
                }
                else if (path == "/BPIService/v1/dashboards/byaccessright" && request.HttpMethod == "GET")
                {
                    answer = new XElement("dashboardList", settings.Dashboards
                        .Where(d => d.Groups.Count == 0 || d.Groups.Contains(query["group"] ?? string.Empty, StringComparer.OrdinalIgnoreCase))
                        .Select(d => new XElement("dashboard", new XElement("name", d.Name), new XElement("objectUId", d.Id), new XElement("owner", d.Owner),
                            new XElement("modifiedAt", d.ModifiedAt), new XElement("isUserDashboard", d.Owner.Length > 0 ? "true" : "false")))).ToString();
                    type = "text/xml";
                }
                else
                {
                    status = 404;
                    answer = Page("Not found", request.HttpMethod + " " + path);
                }
            }

            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = type + "; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        // The posted connection replaces the one kept for its project and data source (or is added), with their names.
        private string Store(XElement connection, string project, string dataSource)
        {
            var stored = new XElement("dbconnection", ServerSettings.ConnectionFields.Select(f => new XElement(f,
                f == "project" ? project : f == "datasource" ? dataSource : (string)connection.Element(f) ?? string.Empty)));
            int index = settings.Connections.FindIndex(c => (string)c.Element("project") == project && (string)c.Element("datasource") == dataSource);
            if (index < 0)
            {
                settings.Connections.Add(stored);
            }
            else
            {
                settings.Connections[index] = stored;
            }
            return stored.ToString();
        }

        private string Embedded(string target, string dashboardId, string user, ref int status)
        {
            if (dashboardId == null)
            {
                return Page(target, "user " + user + "; dashboards: " + string.Join(", ", settings.Dashboards.Select(d => d.Name)));
            }
            var dashboard = settings.Dashboards.Find(d => d.Id == dashboardId);
            if (dashboard == null)
            {
                status = 404;
                return Page("Not found", "no dashboard " + dashboardId);
            }
            return Page(dashboard.Name, target + " for user " + user + ", last changed " + dashboard.ModifiedAt);
        }

        private static string Page(string title, string text)
        {
            return "<!DOCTYPE html><html><head><title>" + WebUtility.HtmlEncode(title) + "</title></head><body><h1>" +
                   WebUtility.HtmlEncode(title) + "</h1><p>" + WebUtility.HtmlEncode(text) + "</p></body></html>";
        }
    }

    public static class Program
    {
        private const string Usage =
            "usage: ReportingServer.exe [--dir <install folder>] [--port <http port>] [--dashboard \"name;owner;group,...\"]...\n" +
            "       [--connection \"project;datasource;profile;driver;host;port;dbname;userName;password\"]... | --file <key=value lines>";

        public static int Main(string[] args)
        {
            try
            {
                var settings = ServerSettings.FromArguments(args);
                var server = new Server(settings) { Log = Console.Out };
                server.Start();
                Console.WriteLine("Reporting server stand-in on http://localhost:{0}/ with {1} dashboard(s) and {2} connection(s)",
                    server.Port, settings.Dashboards.Count, settings.Connections.Count);
                Thread.Sleep(Timeout.Infinite);
                return 0;
            }
            catch (FormatException ex)
            {
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }
            catch (Exception ex) when (ex is IOException || ex is HttpListenerException || ex is XmlException || ex is UnauthorizedAccessException)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
