/*
 * Wraps the dashboard reporting server's HTTP interface: it keeps the server address and the
 * current user's identity, fetches tokens, reads dashboard and connection lists, posts connection
 * updates and builds embedded-page URLs. Address, user, group and role live in properties filled
 * by two change handlers, which the constructor subscribes to and then calls once, so that state
 * exists before any public call. Most operations build a URL from ServerDomain, often with a fresh
 * token from a separate GET to /frame/token. CreateRequest then adds method, content type and
 * Basic credentials, and ReceiveData or PostData performs the exchange, rethrowing any failure as
 * BpiDashboardAccessException. The public instance methods carry the Synchronized attribute, so
 * they and both handlers lock on the instance and run one at a time.
 */
using System;
using System.Net;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DashboardAccessService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using System.Runtime.CompilerServices;

namespace Jalvirio.Fdm.Common.BpiDashboardAccessService
{
    /// <summary>
    /// BPI service wrapper class for the dashboard reporting server. Supports all methods that can be
    /// used over the web service interface.
    /// </summary>
    public class BpiDashboardAccessService : IDashboardAccessService, IServiceBase
    {
        #region Constants

        /// <summary>Default user of the dashboard server.</summary>
        public const string DefaultUser = @"FdmUser";
        /// <summary>Default user name</summary>
        public const string DefaultUserName = @"FdmUserUser";
        /// <summary>
        /// Role sent in the "role" query parameter of the dashboard list request when user
        /// administration is off or the user's role has no case in the switch.
        /// </summary>
        private const string DefaultRole = @"dashboard-administrator";
        /// <summary>
        /// Role given to the engineer, engineer-plus and line-maintenance user roles.
        /// </summary>
        private const string AdministrationRole = @"dashboard-administrator";
        /// <summary>
        /// Role given to the process-chain-owner, plant-maintenance and stroker-line-owner user
        /// roles.
        /// </summary>
        private const string UserRole = @"dashboard-user";
        /// <summary>
        /// The "user:password" pair sent as Basic credentials for HttpRequestUserKeys.Token. It is
        /// static because the static CanConnect(string, int) uses it without an instance.
        /// </summary>
        private static readonly string TOKEN_AUTHENTIFICATION = @"token:YOUR_TOKEN_PASSWORD";
        /// <summary>
        /// The "user:password" pair CreateRequest sends as Basic credentials for
        /// HttpRequestUserKeys.DashboardUser, which is the key every list and update request here
        /// uses.
        /// </summary>
        private readonly string DASHBOARD_USER_AUTHENTIFICATION = @"dashboard-service:YOUR_DASHBOARD_PASSWORD";
        /// <summary>
        /// The "user:password" pair sent for HttpRequestUserKeys.DashboardAdministrator.
        /// </summary>
        private readonly string DASHBOARD_ADMINISTRATOR_AUTHENTIFICATION = @"dashboard-administrator:YOUR_DASHBOARD_PASSWORD";
        /// <summary>The default user group</summary>
        public const DashboardUserGroups DefaultUserGroup = DashboardUserGroups.Service;
        #endregion

        #region Wait for Context change methods

        /// <summary>
        /// One static signal shared by every instance. The callbacks set it and BeginPostData
        /// blocks on it until the asynchronous request-stream step has run.
        /// </summary>
        private static ManualResetEvent allDone = new ManualResetEvent(false);

        /// <summary>
        /// state of an asynchronous post request
        /// </summary>
        private class PostRequestState
        {
            /// <summary>
            /// The request whose body stream is being opened asynchronously.
            /// </summary>
            public HttpWebRequest Request { get; set; }
            /// <summary>
            /// The object that is both the payload and its own serializer; OnRequestCallback calls
            /// Serialize on it.
            /// </summary>
            public IHttpObjectSerializer Data { get; set; }
        }
        /// <summary>
        /// Completion callback for BeginGetRequestStream. It finishes opening the body stream,
        /// writes the serialized payload and closes the stream, which completes the body.
        /// </summary>
        private void OnRequestCallback(IAsyncResult asynchronousResult)
        {
            // The try/finally makes sure the waiting thread in BeginPostData is released even when
            // serializing or writing throws.
            try
            {
                // AsyncState is the PostRequestState that BeginPostData passed in, so the request
                // and its payload travel together.
                PostRequestState state = (PostRequestState)asynchronousResult.AsyncState;

                // End the operation
                Stream postStream = state.Request.EndGetRequestStream(asynchronousResult);

                // Convert the data into a byte array.
                byte[] byteData = state.Data.Serialize(state.Data);

                // Write the data
                postStream.Write(byteData, 0, byteData.Length);
                // Closing the stream ends the body. The request cannot be completed until this has
                // happened.
                postStream.Close();

            }
            finally
            {
                // Wakes the caller blocked in allDone.WaitOne.
                allDone.Set();
            }
        }
        // Call back method   
        private void OnResponseCallback(IAsyncResult asynchronousResult)
        {
            // Here the async state is the HttpWebRequest itself, not a PostRequestState.
            HttpWebRequest request = (HttpWebRequest)asynchronousResult.AsyncState;
            // EndGetResponse throws a WebException for error status codes, in which case nothing
            // below runs.
            HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(asynchronousResult);//Retrieve the response.
            // The body is read as text with StreamReader's default encoding detection.
            Stream streamResult = response.GetResponseStream();// Get the resulting stream back from the response   
            StreamReader sr = new StreamReader(streamResult);
            // The whole body is read into memory at once and only written to the console.
            string stringResult = sr.ReadToEnd();     // Print the stream out  
            Console.WriteLine(stringResult);
            // clean up our streams  
            streamResult.Close();
            // Streams and the response are closed so the underlying connection can be reused.
            sr.Close();
            response.Close();
            // Signals the shared event so any thread waiting on allDone continues.
            allDone.Set();
        }

        #endregion


        /// <summary>
        /// Both services are required, and each is stored before its handler is invoked, because
        /// the handlers read these properties. Swapping the order would make the first handler call
        /// fail.
        /// </summary>
        public BpiDashboardAccessService(IDatabaseService databaseService, IAccessControlService accessControl)
        {
            // A null argument is rejected at once with the parameter name as the message.
            if (databaseService == null) throw new NullReferenceException("databaseService");
            if (accessControl == null) throw new NullReferenceException("accessControl");

            // The full type name serves as the logging name.
            this.Name = GetType().FullName;

            // we take the user authenification from the access control service
            this.AccessControl = accessControl;
            // The handler is subscribed first and then run once with null arguments, so
            // ServerUser, ServerUserGroup, ServerRole and ServerUserName hold values from the
            // start.
            this.AccessControl.UserChanged += OnAccessControlUserChanged;
            // Passing null EventArgs is fine because the handler never reads its arguments.
            OnAccessControlUserChanged(this, null);

            // we log in to the database
            this.DatabaseService = databaseService;
            // Same pattern as above: subscribe, then call once so the server address and domain
            // reflect the current database connection setting if reporting is configured.
            this.DatabaseService.ConnectionSettingChanged += OnDatabaseConnectionSettingChanged;
            // If reporting is not available at this point, ServerAddress and ServerDomain stay
            // null until a later change event supplies a server.
            OnDatabaseConnectionSettingChanged(this, null);
        }

        #region Properties

        /// <summary>
        /// Http connection port
        /// </summary>
        public int ServerPort { get; private set; }

        /// <summary>
        /// Http connection ip
        /// </summary>
        public string ServerAddress { get; private set; }

        /// <summary>
        /// Server connection domain
        /// </summary>
        public string ServerDomain { get; private set; }

        /// <summary>
        /// Http connection user name
        /// </summary>
        public string ServerUser { get; private set; }

        /// <summary>
        /// Server username
        /// </summary>
        public string ServerUserName { get; private set; }

        /// <summary>
        /// Http connection role
        /// </summary>
        public string ServerRole { get; private set; }

        /// <summary>
        /// Http connection user group
        /// </summary>
        public DashboardUserGroups ServerUserGroup { get; private set; }

        /// <summary>
        /// Logging name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Last reporting setting taken from the database connection. It is only assigned when
        /// IsReportingAvailable is true.
        /// </summary>
        private IReportingSetting ReportingSettings { get; set; }
        /// <summary>
        /// Source of the current user id, name and role, and of the flag that enables per-user
        /// identities.
        /// </summary>
        private IAccessControlService AccessControl { get; set; }
        /// <summary>
        /// Source of the current connection setting, whose ReportingSetting holds the dashboard
        /// server host and port.
        /// </summary>
        private IDatabaseService DatabaseService { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// Recomputes the identity sent to the dashboard server. It starts from the defaults each
        /// time, so a switch from an administered user back to administration disabled restores
        /// them.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnAccessControlUserChanged(object sender, EventArgs e)
        {
            // Defaults apply whenever user administration is disabled.
            ServerUser = DefaultUser;
            ServerUserGroup = BpiDashboardAccessService.DefaultUserGroup;
            ServerRole = DefaultRole;
            ServerUserName = DefaultUserName;

            // With administration enabled, the real user id and name always replace the defaults,
            // even when the role has no case below.
            if (AccessControl.IsUserAdministrationEnabled)
            {
                ServerUser = AccessControl.UserId;
                ServerUserName = AccessControl.UserName;

                // Maps the application role to a dashboard group and role. For example,
                // UserRoleType.EngineerPlus yields group Engineer with the administration role,
                // and PlantMaintenance yields group PlantMaintenance with the user role.
                switch (AccessControl.UserRole)
                {
                    // An unlisted role keeps the default group and role but the real user id and
                    // name assigned above.
                    default:
                        return;
                    case UserRoleType.Engineer:
                        ServerUserGroup = DashboardUserGroups.Service;
                        ServerRole = AdministrationRole;
                        break;
                    case UserRoleType.EngineerPlus:
                        ServerUserGroup = DashboardUserGroups.Engineer;
                        ServerRole = AdministrationRole;
                        break;
                    case UserRoleType.GlobalProcessChainOwner:
                        ServerUserGroup = DashboardUserGroups.Stuttgart;
                        ServerRole = UserRole;
                        break;
                    case UserRoleType.LineMaintenance:
                        ServerUserGroup = DashboardUserGroups.LineMaintenance;
                        ServerRole = AdministrationRole;
                        break;
                    case UserRoleType.PlantMaintenance:
                        ServerUserGroup = DashboardUserGroups.PlantMaintenance;
                        ServerRole = UserRole;
                        break;
                    case UserRoleType.StrokerLineOwner:
                        ServerUserGroup = DashboardUserGroups.StrokerLineOwner;
                        ServerRole = UserRole;
                        break;
                }
            }
        }

        /// <summary>
        /// Refreshes the server address whenever the database connection setting changes. The lock
        /// keeps a request from running while the address is half updated.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnDatabaseConnectionSettingChanged(object sender, EventArgs e)
        {
            // Without a configured reporting server the previous address, port and domain are kept
            // unchanged.
            if (!IsReportingAvailable()) return;

            // The setting is cached so later code can reach the reporting configuration without
            // going back to the database service.
            ReportingSettings = DatabaseService.CurrentConnectionSetting.ReportingSetting;
            SetReportServerSettings(ReportingSettings.Server, ReportingSettings.Port);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Sets the input values of the server
        /// </summary>
        /// <param name="serverAddress">http address as ip or as string</param>
        /// <param name="serverPort">the http port</param>
        private void SetReportServerSettings(string serverAddress, ushort serverPort)
        {
            // The address is used as given. It may be a host name or an IP, and it is not
            // validated here.
            ServerAddress = serverAddress;
            // A ushort widens to int, so the stored port is always in the range 0–65535.
            ServerPort = serverPort;
            // Base for every URL built by CreateRequestUrl. There is no trailing slash, so
            // sub-paths must start with "/", which CreateRequestUrl ensures.
            ServerDomain = String.Format("http://{0}:{1}", ServerAddress, ServerPort);
        }

        /// <summary>
        /// Turns a request configuration into an HttpWebRequest with method, content type and Basic
        /// credentials set. It returns null for a null config or a non-HTTP URL, and the callers
        /// pass that straight on to ReceiveData or PostData.
        /// </summary>
        private HttpWebRequest CreateRequest(BpiHttpRequestConfiguration config)
        {
            // A null config gives a null request instead of an exception.
            if (config == null) return null;

            // Requests that need a session get a cookie container shared per server authority, so
            // cookies set by one call are sent on the next. Other requests start without cookies.
            var request = config.RequireSession
                              ? CookiedRequestFactory.CreateHttpWebRequest(config.Url)
                              : WebRequest.Create(config.Url) as HttpWebRequest;

            // The "as" cast yields null for URLs whose scheme does not produce an HttpWebRequest.
            if (request == null) return null;

            // The enum name is upper-cased into the HTTP verb, for example HttpRequestMethods.Post
            // becomes "POST".
            request.Method = config.Method.ToString().ToUpper();
            // An empty ContentType in the config leaves the request's existing content type
            // untouched.
            request.ContentType = !String.IsNullOrEmpty(config.ContentType) ? config.ContentType : request.ContentType;

            // Chooses which credential pair goes into the Basic header. A UserKey without a case
            // here sends no Authorization header.
            switch (config.UserKey)
            {
                // The header value is "Basic " followed by the Base64 of the "user:password" bytes
                // in the platform's default encoding.
                case HttpRequestUserKeys.Token:
                    request.Headers["Authorization"] =
                        "Basic " +
                        Convert.ToBase64String(Encoding.Default.GetBytes(TOKEN_AUTHENTIFICATION));
                    break;
                case HttpRequestUserKeys.DashboardUser:
                     request.Headers["Authorization"] =
                        "Basic " +
                        Convert.ToBase64String(Encoding.Default.GetBytes(DASHBOARD_USER_AUTHENTIFICATION));
                    break;
                case HttpRequestUserKeys.DashboardAdministrator:
                    request.Headers["Authorization"] =
                        "Basic " +
                        Convert.ToBase64String(Encoding.Default.GetBytes(DASHBOARD_ADMINISTRATOR_AUTHENTIFICATION));
                    break;
            }

            return request;
        }

        /// <summary>
        /// Sends the serialized object as the request body and then reads the response only to
        /// complete the exchange. The payload serializes itself through data.Serialize(data);
        /// config is only checked for null. Every failure leaves as BpiDashboardAccessException.
        /// </summary>
        private void PostData<T>(HttpWebRequest request, BpiHttpRequestConfiguration config, T data) where T : IHttpObjectSerializer
        {
            // check input
            if (config == null)
                throw new ArgumentNullException("config");

            // Both catch blocks wrap the error. A WebException maps to Key HttpRequestError and
            // anything else to Key Exception, and ServerDomain is recorded as Server.
            try
            {
                // Disposing the request stream ends the body. It has to happen before GetResponse,
                // which only sends the request once the body is complete.
                using (Stream requestStream = request.GetRequestStream())
                {
                    // convert the data into a byte array.
                    byte[] byteData = data.Serialize(data);
                    // This exception is raised inside the try, so the general handler below wraps
                    // it again. Callers then see Key Exception with this exception's message
                    // ("SerializationError: <url>") as the text.
                    if (byteData == null) throw new BpiDashboardAccessException(BpiDashboardInfoKeys.SerializationError, this.ServerDomain, request.RequestUri.ToString());
                    // The whole payload goes out in one write.
                    requestStream.Write(byteData, 0, byteData.Length);
                }


                // GetResponse throws a WebException for error status codes, which is how a
                // rejected POST becomes a BpiDashboardAccessException. On success the response is
                // only closed to free the connection.
                using (WebResponse response = request.GetResponse())
                    response.Close();
            }
            catch (WebException ex)
            {
                throw new BpiDashboardAccessException(ex, ServerDomain);
            }
            catch (Exception ex)
            {
                throw new BpiDashboardAccessException(ex, ServerDomain);
            }
        }
        /// <summary>
        /// Performs the request and turns the response body into T using the deserializer carried
        /// in config. It returns default(T) when there is no response stream, and it wraps every
        /// failure, including a null request or config, as BpiDashboardAccessException.
        /// </summary>
        private T ReceiveData<T>(HttpWebRequest request, BpiHttpRequestConfiguration config)
        {
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    // With no stream the result is null for reference types. Callers such as
                    // GetDashboardList treat that null as NoServerResponseOnConnect.
                    if (stream == null)
                        return default(T);

                    // The config's serializer decides the format. HttpStringSerializer is used for
                    // the token text, and the list serializers for dashboards and connections.
                    return config.Serializer.Deserialize<T>(stream);
                }
            }
            catch (WebException ex)
            {
                throw new BpiDashboardAccessException(ex, ServerDomain);
            }
            catch (Exception ex)
            {
                throw new BpiDashboardAccessException(ex, ServerDomain);
            }
        }

        #region BPI specific methods

        private string CreateRequestUrl(string url, Dictionary<string, string> values)
        {
            // Makes sure there is exactly one slash between the authority and the path when the
            // caller omits it.
            url = url.StartsWith("/") ? url : url.Insert(0, "/");
            // ServerDomain is read at call time, so URLs always use the address from the most
            // recent setting change.
            var urlBuilder = new StringBuilder(ServerDomain).Append(url);

            // With a null or empty dictionary, no "?" is added and the bare path is returned.
            if (values != null && values.Count > 0)
            {
                urlBuilder = urlBuilder.Append("?");
                // i counts the pairs written so far, and "&" is added while that count is below
                // the dictionary size. A value of "a b" is escaped to "a%20b"; keys are inserted
                // as given.
                var i = 0;
                foreach (var pair in values)
                    if (pair.Value != null)
                        urlBuilder.Append(String.Format("{0}={1}", pair.Key, Uri.EscapeDataString(pair.Value)))
                            .Append((++i < values.Count) ? "&" : "");
            }

            // Entries with a null value are left out of the query.
            return urlBuilder.ToString();
        }

        /// <summary>
        /// Adds a freshly fetched token to the query and builds the URL. Each call costs one extra
        /// HTTP round trip to /frame/token.
        /// </summary>
        private string CreateRequestUrlWithToken(string subUrl, Dictionary<string, string> values)
        {
            // The token is fetched before the dictionary is touched, so a failure here leaves the
            // caller's values unchanged.
            var token = GetRequestToken();
            // A null dictionary is allowed and replaced by an empty one, giving a URL whose only
            // parameter is the token.
            values = values ?? new Dictionary<string, string>();
            // Dictionary.Add throws if the caller's values already contain a "token" key. It also
            // modifies the caller's dictionary in place.
            values.Add("token", token);
            return CreateRequestUrl(subUrl, values);
        }

        /// <summary>
        /// Fetches a token for the current user identity with a plain GET. The response body, read
        /// as a string, is the token, and an empty body raises NoServerResponseOnConnect.
        /// </summary>
        private string GetRequestToken()
        {
            var url = CreateRequestUrl("/frame/token", new Dictionary<string, string>()
                                                           {
                                                               {"username", ServerUser},
                                                               {"usergroup", ServerUserGroup.ToString()},
                                                               {"firstname", ServerUserName},
                                                               {"lastname", ServerUserName},
                                                               {"email", String.Format("{0}@{0}.de", ServerUserName)}
                                                           });
            // No UserKey is set on this configuration, so CreateRequest adds no Authorization
            // header to the token request.
            var config = new BpiHttpRequestConfiguration(url, new HttpStringSerializer(), HttpRequestMethods.Get);

            // creates a new web request with basic user
            HttpWebRequest request = CreateRequest(config);

            // receives the data
            var token = ReceiveData<string>(request, config);

            // A null body (no stream) or an empty one both count as the server not answering.
            if (String.IsNullOrEmpty(token))
                throw new BpiDashboardAccessException(BpiDashboardInfoKeys.NoServerResponseOnConnect, ServerDomain, null);

            return token;
        }

        #endregion

        #region Static connection methods

        /// <summary>
        /// this function is static, used when validating a connection
        /// </summary>
        /// <param name="server"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public static bool CanConnect(string server, int port)
        {
            // Probes a server by fetching /frame/ui with the token credentials. It returns true
            // only for HTTP 200, and every exception, including timeouts and error status codes,
            // becomes false.
            try
            {
                // An empty host is rejected before any request is made.
                if (String.IsNullOrEmpty(server)) return false;
                // Non-positive ports return false without a network call.
                if (port <= 0 || port > 66000) return false; // port number false

                // create temporary domain
                string domain = String.Format(@"http://{0}:{1}/frame/ui", server, port);

                // creates a new web request
                var request = WebRequest.Create(domain) as HttpWebRequest;
                // A URL that does not produce an HttpWebRequest counts as not reachable.
                if (request == null) return false;
                // HttpRequestMethods.Get.ToString() is the enum member name, used here as the verb
                // without upper-casing.
                request.Method = HttpRequestMethods.Get.ToString();

                // adds authorization header
                request.Headers["Authorization"] =
                    "Basic " + Convert.ToBase64String(Encoding.Default.GetBytes(TOKEN_AUTHENTIFICATION));

                // if timing is bad the connection is bad; guaranteed by timeout
                request.Timeout = 4000;

                // A 404 or 500 throws a WebException from GetResponse and lands in the catch
                // below, while other non-error codes such as redirects-not-followed yield false
                // through the comparison.
                using (var response = (HttpWebResponse)request.GetResponse())
                    return (response.StatusCode == HttpStatusCode.OK);
            }
            catch (Exception)
            {
                // connection not possible
                return false;
            }
        }

        #endregion
        #endregion

        #region Dashboard Server Access Service interface implementation

        /// <summary>
        /// this method is used to validate the connection of the dashboard reporting server
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool CanConnect()
        {
            // Uses the address and port from the last setting change. Before any reporting setting
            // has arrived, ServerAddress is null and the probe returns false.
            return CanConnect(ServerAddress, ServerPort);
        }

        /// <summary>
        /// GetAllAvailableDashboards()
        /// This method reads all available dashboards from the server
        /// </summary>
        /// <returns>a list of dashboards</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public List<IDashboard> GetDashboardList()
        {
            // Two requests happen here: the token fetch inside CreateRequestUrlWithToken, then the
            // list GET. Failures inside either already arrive as BpiDashboardAccessException from
            // ReceiveData and pass through this catch unchanged.
            try
            {
                // creates url
                var config = new BpiHttpRequestConfiguration(ServerDomain,
                new BpiDashboardListSerializer(),
                HttpRequestMethods.Get)
                                 {
                                     Accept = "text/xml",
                                     UserKey = HttpRequestUserKeys.DashboardUser,
                                     Url = CreateRequestUrlWithToken(@"/BPIService/v1/dashboards/byaccessright", new Dictionary<string, string>()
                                                                                                    {
                                                                                                        { "userid", ServerUser },
                                                                                                        { "role", ServerRole },
                                                                                                        { "group", ServerUserGroup.ToString() }
                                                                                                    })
                                 };


                // creates a new web request with basic user
                HttpWebRequest request = CreateRequest(config);

                // sends the data
                var dashboards = ReceiveData<List<IDashboard>>(request, config);

                // A missing response stream is reported as NoServerResponseOnConnect, not returned
                // as null.
                if (dashboards == null)
                    throw new BpiDashboardAccessException(BpiDashboardInfoKeys.NoServerResponseOnConnect, ServerDomain, null);

                // The list is filtered on the server by the userid, role and group query
                // parameters.
                return dashboards;
            }
            catch (WebException ex)
            {
                // Wraps a WebException with Key HttpRequestError and this server's domain.
                throw new BpiDashboardAccessException(ex, ServerDomain);
            }
        }

        /// <summary>
        /// GetConnectionList()
        /// This method reads all registered connections from the server
        /// </summary>
        /// <returns>an list of connections</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public List<IConnection> GetConnectionList()
        {
            // Reads all connections with a token URL and the DashboardUser credentials, using the
            // same two-request pattern as GetDashboardList.
            try
            {
                // creates url
                var config = new BpiHttpRequestConfiguration(ServerDomain,
                new BpiConnectionListSerializer(),
                HttpRequestMethods.Get)
                {
                    UserKey = HttpRequestUserKeys.DashboardUser,
                    Url = CreateRequestUrlWithToken(@"/BPIService/v1/connections", new Dictionary<string, string>())
                };


                // creates a new web request with basic user
                HttpWebRequest request = CreateRequest(config);

                // sends the data
                var connections = ReceiveData<List<IConnection>>(request, config);

                // A null deserialization result is reported as NoServerResponseOnConnect.
                if (connections == null)
                    throw new BpiDashboardAccessException(BpiDashboardInfoKeys.NoServerResponseOnConnect, ServerDomain,
                                                          null);

                // The returned objects are what UpdateConnection filters and modifies in memory
                // before posting them back.
                return connections;
            }
            catch (WebException ex)
            {
                // Wraps a WebException with Key HttpRequestError and this server's domain.
                throw new BpiDashboardAccessException(ex, ServerDomain);
            }
        }

        /// <summary>
        /// UpdateConnection()
        /// This method updates the current connection on the server
        /// </summary>
        /// <param name="newConnection">the new connection data</param>
        /// <param name="oldConnection">the old connection data</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool UpdateConnection(IConnection newConnection, IConnection oldConnection)
        {
            // Copies one primary connection's database fields onto the server's FDM_conn/FDM
            // connections and posts each changed one back. Every failure, including a missing
            // primary, is rethrown with Key UpdateConnectionError and only the original message as
            // text.
            try
            {
                // read current connection list from server and filter first the connection contents.
                // it makes sure that if not primary connection "FDM_conn" is available that the default connection will be used.
                // it is the main connection to the database that must be available.
                List<IConnection> connectionList = GetConnectionList();
                // With no new connection, the primary is the first FDM_conn/FDM entry that has a
                // driver and a host. Otherwise it is the passed connection, which becomes null if
                // it is not a BpiConnection.
                BpiConnection primaryConnection = (newConnection == null)
                                                      ? connectionList.Find(
                                                          c =>
                                                          c is BpiConnection &&
                                                          ((BpiConnection)c).Profile.Equals(@"FDM_conn") &&
                                                          ((BpiConnection)c).DataSource.Equals("FDM") &&
                                                          !String.IsNullOrEmpty(c.Driver) &&
                                                          !String.IsNullOrEmpty(c.Host)) as BpiConnection
                                                      : newConnection as BpiConnection;
                // A missing primary aborts the update before any POST is sent.
                if (primaryConnection == null)
                    throw new Exception(Resources.Reporting.Resources.Str_ConnectionProfileNotFound);

                // lets find all connections ... FDM_conn, Data "FDM".
                var connections = (newConnection == null)
                                      ? connectionList.FindAll(
                                          c =>
                                          c is BpiConnection &&
                                          ((BpiConnection)c).Profile.Equals(@"FDM_conn") &&
                                          ((BpiConnection)c).DataSource.Equals("FDM") &&
                                          String.IsNullOrEmpty(c.Host) &&
                                          String.IsNullOrEmpty(c.UserName) &&
                                          String.IsNullOrEmpty(c.Password))
                                      : //also select empty host, username and password for default failure
                                  connectionList.FindAll(
                                      c =>
                                      c is BpiConnection &&
                                      ((BpiConnection)c).Profile.Equals(@"FDM_conn") &&
                                      ((BpiConnection)c).DataSource.Equals("FDM")); //include all fdm connections;

                // check if we found anything
                if (connections.Count <= 0)
                    return true; // nothing to update



                // go through all profiles and copy the default connection settings
                foreach (IConnection connection in connections)
                {
                    // Reference comparison through object skips the primary itself. A passed-in
                    // newConnection is normally a different instance from the fetched ones, so in
                    // that case every matching entry is posted.
                    if ((object)connection == primaryConnection) continue;

                    // Seven fields are overwritten in memory. Each connection is posted right
                    // after its copy, so a failure midway leaves earlier POSTs already applied on
                    // the server.
                    connection.DatabaseName = primaryConnection.DatabaseName;
                    // Worked example: fetched A (FDM_conn, FDM, host "db1") and B (FDM_conn, FDM,
                    // empty host, user and password), called with a null newConnection. A becomes
                    // the primary, only B is selected, B receives A's values, and exactly one POST
                    // goes to /connections/{B.Project}/FDM.
                    connection.Driver = primaryConnection.Driver;
                    connection.Host = primaryConnection.Host;
                    connection.Port = primaryConnection.Port;
                    connection.UserName = primaryConnection.UserName;
                    connection.Password = primaryConnection.Password;
                    connection.Options = primaryConnection.Options;

                    // create request configuration
                    var config = new BpiHttpRequestConfiguration(ServerDomain,
                                           new BpiConnectionListSerializer(),
                                           HttpRequestMethods.Post)
                                     {
                                         ContentType = "application/xml",
                                         UserKey = HttpRequestUserKeys.DashboardUser,
                                         Url =
                                             CreateRequestUrl(
                                                 String.Format(@"/BPIService/v1/connections/{0}/{1}",
                                                               ((BpiConnection)connection).Project,
                                                               ((BpiConnection)connection).DataSource),
                                                 new Dictionary<string, string>())
                                     };


                    // creates a new web request with basic user
                    HttpWebRequest request = CreateRequest(config);


                    // sends the data
                    PostData<IConnection>(request, config, connection);
                }

                // Reached after all selected connections have been posted. It also covers the case
                // where the only match was the primary itself.
                return true;
            }
            catch (Exception ex)
            {
                // The wrapped exception keeps only the original message as text; no inner
                // exception is attached.
                throw new BpiDashboardAccessException(BpiDashboardInfoKeys.UpdateConnectionError,
                                                      ServerDomain,
                                                      ex.Message);
            }
        }


        /// <summary>
        /// This method creates a report landing page
        /// </summary>
        /// <param name="dashboardName">the name of the dashboard</param>
        /// <param name="uuid">the uuid of the dashboard</param>
        /// <returns>a string containing an URL to a html page</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string GetDashboardLandingUrl(string dashboardName, string uuid)
        {
            // we do not need to validate if dashboard exists.
            try
            {
                return CreateRequestUrlWithToken(@"/frame/embedded", new Dictionary<string, string>()
                                                                        {
                                                                            { "target", "show-dashboard" },
                                                                            { "dashboard-uid", uuid },
                                                                            { "dashboard-name", dashboardName }
                                                                        });
            }
            catch (Exception)
            {
                // Any failure, including a failed token fetch, is reported as
                // LandingPageCreateError with the dashboard name as text.
                throw new BpiDashboardAccessException(BpiDashboardInfoKeys.LandingPageCreateError,
                                                      ServerDomain, dashboardName);
            }
        }

        /// <summary>
        /// Variant for maintaining a dashboard. The create button is always disabled, and the two
        /// flags turn the edit and delete buttons into "true" or "false" query values.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string GetDashboardLandingUrl(string dashboardName, string uuid, bool isEditButtonEnabled, bool isDeleteButtonEnabled)
        {
            try
            {
                // Each call fetches a new token, so the returned URL carries credentials for the
                // current user identity at call time.
                return CreateRequestUrlWithToken(@"/frame/embedded", new Dictionary<string, string>()
                                                                        {
                                                                            { "target", "maintain-dashboard" },
                                                                            { "dashboard-uid", uuid },
                                                                            { "dashboard-name", dashboardName },
                                                                            { "create-button", "false" },
                                                                            { "edit-button", isEditButtonEnabled ? "true" : "false" },
                                                                            { "delete-button", isDeleteButtonEnabled ? "true" : "false" }
                                                                        });
            }
            catch (Exception)
            {
                // All failures are collapsed into LandingPageCreateError with the dashboard name
                // as text.
                throw new BpiDashboardAccessException(BpiDashboardInfoKeys.LandingPageCreateError,
                                                      ServerDomain, dashboardName);
            }
        }


        /// <summary>
        /// This method creates the landing page to create a new dashboard
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string GetNewDashboardLandingUrl(string callbackMethod)
        {
            // Builds the create-dashboard page URL. The listener value passes the caller's
            // callback name to the embedded page.
            try
            {
                return CreateRequestUrlWithToken(@"/frame/embedded", new Dictionary<string, string>()
                                                                        {
                                                                            { "target", "create-dashboard" },
                                                                            {"listener", callbackMethod}
                                                                        });
            }
            catch (Exception)
            {
                // Failures are reported as LandingPageCreateError with the target name
                // "create-dashboard" as text.
                throw new BpiDashboardAccessException(BpiDashboardInfoKeys.LandingPageCreateError,
                                                      ServerDomain, "create-dashboard");
            }

        }

        /// <summary>
        /// Builds the group-assignment page URL, whose only parameters are the target and the
        /// token.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string GetAssignDashboardLandingUlr()
        {
            try
            {
                // The "groups" target takes no dashboard or listener parameters.
                return CreateRequestUrlWithToken(@"/frame/embedded", new Dictionary<string, string>()
                                                                        {
                                                                            { "target", "groups" }
                                                                        });
            }
            catch (Exception)
            {
                // Failures are reported as LandingPageCreateError with "groups" as text.
                throw new BpiDashboardAccessException(BpiDashboardInfoKeys.LandingPageCreateError,
                                                      ServerDomain, "groups");
            }
        }

        /// <summary>
        /// Builds the edit page URL for one dashboard, with the caller's listener name.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string GetEditDashboardLandingUlr(string dashboardName, string uuid, string callbackMethod)
        {
            try
            {
                // A null uuid, name or listener is silently left out of the query by
                // CreateRequestUrl.
                return CreateRequestUrlWithToken(@"/frame/embedded", new Dictionary<string, string>()
                                                                        {
                                                                            { "target", "edit-dashboard" },
                                                                            { "dashboard-uid", uuid },
                                                                            { "dashboard-name", dashboardName },
                                                                            { "listener", callbackMethod }
                                                                        });
            }
            catch (Exception)
            {
                // Failures are reported as LandingPageCreateError with "edit-dashboard" as text.
                throw new BpiDashboardAccessException(BpiDashboardInfoKeys.LandingPageCreateError,
                                                      ServerDomain, "edit-dashboard");
            }
        }

        /// <summary>
        /// Builds the delete page URL for one dashboard, with the caller's listener name.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string GetDeleteDashboardLandingUlr(string dashboardName, string uuid, string callbackMethod)
        {
            try
            {
                // Same parameter set as the edit page; only the target value differs.
                return CreateRequestUrlWithToken(@"/frame/embedded", new Dictionary<string, string>()
                                                                        {
                                                                            { "target", "delete-dashboard" },
                                                                            { "dashboard-uid", uuid },
                                                                            { "dashboard-name", dashboardName },
                                                                            { "listener", callbackMethod }
                                                                        });
            }
            catch (Exception)
            {
                // Failures are reported as LandingPageCreateError with "delete-dashboard" as text.
                throw new BpiDashboardAccessException(BpiDashboardInfoKeys.LandingPageCreateError,
                                                      ServerDomain, "delete-dashboard");
            }
        }

        /// <summary>
        /// Builds the project-maintenance page URL with the caller's listener name.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string GetMaintainReportsLandingUlr(string callbackMethod)
        {
            try
            {
                // The target sent is "maintain-projects", while the error text below uses
                // "maintain-project".
                return CreateRequestUrlWithToken(@"/frame/embedded", new Dictionary<string, string>()
                                                                        {
                                                                            { "target", "maintain-projects" },
                                                                            { "listener", callbackMethod }
                                                                        });
            }
            catch (Exception)
            {
                // Failures are reported as LandingPageCreateError with "maintain-project" as text.
                throw new BpiDashboardAccessException(BpiDashboardInfoKeys.LandingPageCreateError,
                                                      ServerDomain, "maintain-project");
            }
        }

        /// <summary>
        /// this method indicates if the reporting server is available
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool IsReportingAvailable()
        {
            // Reporting counts as available when a connection setting exists and its reporting
            // setting names a server. The port is not checked.
            IDatabaseConnectionSetting setting = DatabaseService.CurrentConnectionSetting;
            // No current database connection means no reporting.
            if (setting == null) return false;

            IReportingSetting report = setting.ReportingSetting;
            // An empty server string counts the same as a missing reporting setting.
            return (report != null &&
                    !String.IsNullOrEmpty(report.Server));
        }
        #endregion

        #region Currently not used

        /// <summary>
        /// Asynchronous form of PostData. It starts opening the request stream, lets
        /// OnRequestCallback write the payload, and blocks on the shared allDone event until the
        /// callback signals. No response is read here.
        /// </summary>
        private void BeginPostData<T>(HttpWebRequest request, BpiHttpRequestConfiguration config, T data) where T : IHttpObjectSerializer
        {
            // check input
            if (config == null)
                throw new ArgumentNullException("config");

            // Exceptions thrown synchronously by BeginGetRequestStream are wrapped the same way as
            // in PostData.
            try
            {
                // This call makes automatically the post action of the client
                request.BeginGetRequestStream(OnRequestCallback, new PostRequestState { Request = request, Data = data });
                // Blocks the calling thread, which still holds the instance lock if the caller is
                // synchronized, until the callback's finally block sets allDone.
                allDone.WaitOne();
            }
            catch (WebException ex)
            {
                // A WebException is wrapped with Key HttpRequestError; any other exception gets
                // Key Exception.
                throw new BpiDashboardAccessException(ex, ServerDomain);
            }
            catch (Exception ex)
            {
                throw new BpiDashboardAccessException(ex, ServerDomain);
            }
        }

        #endregion

        #region Cookie request helpers
        /// <summary>
        /// Keeps one cookie container per server authority for the whole process. Session-bound
        /// requests to the same host and port therefore send the cookies that earlier responses
        /// set.
        /// </summary>
        private static class CookiedRequestFactory
        {
            /// <summary>
            /// Static map from scheme and authority to cookie container, shared by every service
            /// instance. Entries are added and never removed.
            /// </summary>
            private static readonly Dictionary<string, CookieContainer> Containers =
                new Dictionary<string, CookieContainer>();

            /// <summary>
            /// This helper factory takes cookies always from the same domain
            /// </summary>
            /// <param name="url">the url to take the base domain from</param>
            /// <returns>a web request</returns>
            public static HttpWebRequest CreateHttpWebRequest(string url)
            {
                // as we need to take care of states, we need to save cookie containers
                var request = WebRequest.Create(url) as HttpWebRequest;

                // Note that different URIs of the same domain share the same cookie container
                string domain = new Uri(url).GetLeftPart(UriPartial.Authority);

                CookieContainer container;
                // The first request to a new authority creates and stores an empty container.
                if (!Containers.TryGetValue(domain, out container))
                {
                    container = new CookieContainer();
                    Containers[domain] = container;
                }

                // A non-HTTP URL gives a null request, which is returned unchanged. Its domain
                // still gets a container entry.
                if (request != null) request.CookieContainer = container;

                return request;
            }
        }
        #endregion
    }
}
