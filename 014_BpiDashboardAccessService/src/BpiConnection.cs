/*
 * Adapts a stored database connection record to the IConnection interface and writes it back out
 * as XML. The constructors copy the record's fields, or another IConnection's, into flat
 * properties. Serialize first pushes those properties back into the wrapped record through
 * UpdateChanges and then serializes that record. Equality looks only at port, host, driver, data
 * source and database name.
 */
namespace Jalvirio.Fdm.Common.BpiDashboardAccessService
{
    using Jalvirio.Fdm.Common.Interfaces.DashboardAccessService;
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    public class BpiConnection : IConnection, IHttpObjectSerializer, IEquatable<IConnection>
    {
        /// <summary>
        /// Record that Serialize writes out. It stays null when a constructor gets null, so
        /// serializing such an instance ends in the catch block and returns an empty array.
        /// </summary>
        private connectionListDbconnection ServerConnection
        {
            get;
            set;
        }

        public BpiConnection(connectionListDbconnection connection)
        {
            if (connection == null)
            {
                // NOTE: using empty non-null connection
                return;
            }

            Host = connection.host;
            // A port that fails to parse, such as "" or "abc", leaves Port at 0.
            int port;
            if (Int32.TryParse(connection.port, out port))
            {
                Port = port;
            }
            UserName = connection.userName;
            Password = connection.password;
            Driver = connection.driver;
            DataSource = connection.datasource;
            DatabaseName = connection.dbname;
            Options = connection.options;
            Project = connection.project;
            Profile = connection.profile;
            // Keeps the original record, so record fields without a matching property, such as
            // filename, survive into the serialized output.
            ServerConnection = connection;
        }

        public BpiConnection(IConnection connection)
        {
            if (connection == null)
            {
                // NOTE: using empty non-null connection
                return;
            }
            Host = connection.Host;
            Port = connection.Port;
            UserName = connection.UserName;
            Password = connection.Password;
            Driver = connection.Driver;
            DataSource = connection.DataSource;
            DatabaseName = connection.DatabaseName;
            // NOTE: unused but need some non-null value so Charm can deserialize the object.
            Options = string.Empty;
            Project = string.Empty;
            Profile = string.Empty;
            // A fresh record has no values beyond those UpdateChanges later copies in, so its
            // filename is empty.
            ServerConnection = new connectionListDbconnection();
        }

        private void UpdateChanges()
        {
            ServerConnection.host = Host;
            // Port 0 means unset and is written as an empty string. For example, 5432 becomes
            // "5432", but 0 becomes "".
            ServerConnection.port = string.Empty;
            if (Port != 0)
            {
                ServerConnection.port = Port.ToString(); // NOTE: Otherwise get an empty elment (was "Port=0")
            }
            ServerConnection.userName = UserName;
            ServerConnection.password = Password;
            ServerConnection.driver = Driver;
            ServerConnection.datasource = DataSource;
            ServerConnection.dbname = DatabaseName;
            ServerConnection.options = Options;
            ServerConnection.project = Project;
            ServerConnection.profile = Profile;
            // Only a filename whose first character is a backslash is rewritten, with all of its
            // backslashes turned into slashes. For example, "\dir\f.db" becomes "/dir/f.db", while
            // "c:\f.db" is left unchanged.
            if (!String.IsNullOrEmpty(ServerConnection.filename) && ServerConnection.filename.StartsWith(@"\")) // sanity
            {
                ServerConnection.filename = ServerConnection.filename.Replace('\\', '/');
	        }
        }

        public string Host
        {
            get;
            set;
        }

        public int Port
        {
            get;
            set;
        }

        public string UserName
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        public string Driver
        {
            get;
            set;
        }

        public string DataSource
        {
            get;
            set;
        }

        public string DatabaseName
        {
            get;
            set;
        }

        public string Options
        {
            get;
            set;
        }

        public string Project
        {
            get;
            set;
        }

        public string Profile
        {
            get;
            set;
        }

        /// <summary>
        /// Serializes the argument, not this instance, and updates the argument's wrapped record as
        /// a side effect. A null argument, or one that is not a BpiConnection, yields an empty
        /// array.
        /// </summary>
        public byte[] Serialize(object obj)
        {
            try
            {
                var connection = obj as BpiConnection;
                if (connection == null)
                {
                    return new byte[0];
                }

                connection.UpdateChanges();
                using (var stream = new MemoryStream())
                {
                    var ns = new XmlSerializerNamespaces();
                    // Mapping the empty prefix to the empty namespace keeps XmlSerializer from
                    // adding its default xsi and xsd namespace declarations.
                    ns.Add("", "");
                    var serializer = new XmlSerializer(typeof(connectionListDbconnection));
                    using (var writer = XmlWriter.Create(stream))
                    {
                        serializer.Serialize(writer, connection.ServerConnection, ns);
                        stream.Flush();
                    }
                    // Reads the bytes only after the writer's using block has disposed it, so its
                    // buffered output has reached the stream.
                    return stream.ToArray();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and fall through to an empty array, the same result a wrong
                // argument type gives.
                Console.Out.WriteLine("Serialize Exception: {0}", ex.Message);
            }
            return new byte[0];
        }
        public T Deserialize<T>(Stream input)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Two null strings count as equal, and string comparison is ordinal and case-sensitive.
        /// UserName, Password, Options, Project and Profile are ignored.
        /// </summary>
        public bool Equals(IConnection other)
        {
            if (other == null)
            {
                return false;
            }

            var equals = ((Port == other.Port) &&
                (Host != null ? Host.Equals(other.Host) : other.Host == null) &&
                (Driver != null ? Driver.Equals(other.Driver) : other.Driver == null) &&
                (DataSource != null ? DataSource.Equals(other.DataSource) : other.DataSource == null) &&
                (DatabaseName != null ? DatabaseName.Equals(other.DatabaseName) : other.DatabaseName == null));
            return equals;
        }

    }
}
