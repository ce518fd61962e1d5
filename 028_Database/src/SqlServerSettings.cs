/*
 * Maps a SQL Server user name and password to and from XML under a SqlServerSettings root element.
 */
namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    /// <summary>Serializer class to store sql server settings.</summary>
    [System.Xml.Serialization.XmlRoot("SqlServerSettings", IsNullable = false)]
    public class SqlServerSettings
    {
        /// <summary>
        /// A null value is still written, as an element marked xsi:nil, rather than left out.
        /// </summary>
        [System.Xml.Serialization.XmlElement("UserName", IsNullable = true)]
        public string UserName { get; set; }
        [System.Xml.Serialization.XmlElement("Password", IsNullable = true)]
        public string Password { get; set; }
    }
}
