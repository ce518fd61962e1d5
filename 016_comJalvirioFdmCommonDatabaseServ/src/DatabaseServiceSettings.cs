/*
 * Converts database connection settings, an integer adapter value and a connection string, to and
 * from XML text. The string constructor parses the XML and copies the Adapter and ConnectionString
 * element texts into the properties, passing the connection string through DatabaseHelper.Decrypt.
 * XmlDocument goes the other way, filling a fixed template and passing the connection string
 * through DatabaseHelper.Encrypt. Both directions use the same key field. The parameterless
 * constructor leaves the adapter at 0 and the connection string null.
 */
namespace Jalvirio.Fdm.Common.DatabaseService
{
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using EH.Fdm.Common.Branding.Properties;
    using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;

    internal class DatabaseServiceSettings
    {
        /// <summary>
        /// Read once per instance; the same value feeds both Encrypt and Decrypt.
        /// </summary>
        private readonly string _key = Resources.DbConnectionStringKey;

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseServiceSettings"/> class.
        /// </summary>
        public DatabaseServiceSettings()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseServiceSettings"/> class.
        /// </summary>
        /// <param name="xml">The database connection XML content.</param>
        public DatabaseServiceSettings(string xml)
        {
            InitializeFromXml(xml);
        }

        /// <summary>
        /// Gets or sets the database adapter.
        /// </summary>
        /// <value>The database adapter.</value>
        public int DatabaseAdapter { get; set; }

        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        /// <value>The connection string.</value>
        public string ConnectionString { get; set; }

        /// <summary>
        /// Gets the XML document.
        /// </summary>
        /// <value>The XML document.</value>
        public string XmlDocument
        {
            get
            {
                // InvariantCulture keeps the adapter digits culture-neutral, matching the
                // invariant parse in InitializeFromXml; a null connection string formats as an
                // empty element.
                return string.Format(
                    CultureInfo.InvariantCulture,
                    @"<?xml version='1.0' encoding='utf-8'?>
                                       <DatabaseConnection xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema'>
	                                       <Adapter>{0}</Adapter>
	                                       <ConnectionString>{1}</ConnectionString>
                                       </DatabaseConnection>",
                    DatabaseAdapter,
                    EncryptedConnectionString);
            }
        }

        private string EncryptedConnectionString
        {
            get
            {
                // Null or empty values skip encryption, so an unset connection string is written
                // as empty text rather than passed to Encrypt.
                if (string.IsNullOrEmpty(ConnectionString))
                {
                    return ConnectionString;
                }

                return DatabaseHelper.Encrypt(_key, ConnectionString);
            }

            set
            {
                // An empty element read back sets ConnectionString to an empty string, not null,
                // without calling Decrypt.
                if (string.IsNullOrEmpty(value))
                {
                    ConnectionString = value;
                }
                else
                {
                    ConnectionString = DatabaseHelper.Decrypt(_key, value);
                }
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void InitializeFromXml(string xml)
        {
            var document = new XmlDocument();
            var ns = new XmlNamespaceManager(document.NameTable);

            using (XmlTextReader xtr = new XmlTextReader(new StringReader(xml), document.NameTable))
            {
                // Documents carrying a DTD make Load throw instead of being processed.
                xtr.ProhibitDtd = true;

                document.Load(xtr);
            }

            if (document.DocumentElement == null)
            {
                return;
            }

            // "//" matches the first Adapter element at any depth; the namespace manager is empty,
            // so only un-prefixed names match. A missing or non-numeric value such as "abc" leaves
            // DatabaseAdapter unchanged.
            XmlNode adapterNode = document.DocumentElement.SelectSingleNode("//Adapter", ns);
            {
                int intAdapterValue;
                if (adapterNode != null && int.TryParse(adapterNode.InnerText, NumberStyles.Integer, CultureInfo.InvariantCulture, out intAdapterValue))
                {
                    DatabaseAdapter = intAdapterValue;
                }
            }

            XmlNode connectionStringNode = document.DocumentElement.SelectSingleNode("//ConnectionString", ns);
            {
                if (connectionStringNode != null)
                {
                    // Assigning through the private setter is what decrypts the stored text.
                    EncryptedConnectionString = connectionStringNode.InnerText;
                }
            }
        }
    }
}
