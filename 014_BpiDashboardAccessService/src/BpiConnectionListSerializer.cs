/*
 * Reads an XML connection list from a stream into a List<IConnection>. XmlSerializer maps the XML
 * onto the generated connectionList type, and each of its Items is wrapped in a BpiConnection.
 * Serialize always throws, so the class only reads.
 */
namespace Jalvirio.Fdm.Common.BpiDashboardAccessService
{
    using Jalvirio.Fdm.Common.Interfaces.DashboardAccessService;
    using Jalvirio.Fdm.Common.Resources.Reporting;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    public class BpiConnectionListSerializer : IHttpObjectSerializer
    {
        public byte[] Serialize(object obj)
        {
            throw new NotSupportedException();
        }

        public T Deserialize<T>(Stream input)
        {
            var connectionList = new List<IConnection>();
            var serializer = new XmlSerializer(typeof(global::connectionList));
            // DTDs are skipped rather than processed, and because there is no resolver, no
            // external resources are fetched while parsing.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            using (var reader = new StreamReader(input))
            using (var xmlReader = XmlReader.Create(reader, settings))
            {
                var connections = serializer.Deserialize(xmlReader) as global::connectionList;
                if (connections == null)
                {
                    throw new Exception(string.Format(Resources.Str_DeSerializationError));
                }
                foreach (var item in connections.Items)
                {
                    connectionList.Add(new BpiConnection(item));
                }
            }
            // T must be a type that List<IConnection> converts to, such as IList<IConnection>;
            // otherwise the cast throws InvalidCastException.
            return (T)(object)connectionList;
        }
    }
}
