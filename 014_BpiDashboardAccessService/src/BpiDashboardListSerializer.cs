/*
 * Reads an XML dashboard list from a stream into a List<IDashboard>. XmlSerializer maps the XML
 * onto the generated DashboardList type, and each dashboard element is wrapped in a BpiDashboard.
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

    public class BpiDashboardListSerializer : IHttpObjectSerializer
    {
        public byte[] Serialize(object obj)
        {
            throw new NotSupportedException();
        }

        public T Deserialize<T>(Stream input)
        {
            var dashboardList = new List<IDashboard>();
            var serializer = new XmlSerializer(typeof(global::DashboardList));
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            using (var reader = new StreamReader(input))
            {
                // An empty body returns an empty list instead of reaching the deserializer, which
                // would fail on a document with no root element.
                if (reader.EndOfStream)
                {
                    return (T)(object)dashboardList;
                }
                using (var xmlReader = XmlReader.Create(reader, settings))
                {
                    var dashboards = serializer.Deserialize(xmlReader) as global::DashboardList;
                    if (dashboards == null)
                    {
                        throw new Exception(string.Format(Resources.Str_DeSerializationError));
                    }
                    foreach (var item in dashboards.dashboard)
                    {
                        dashboardList.Add(new BpiDashboard(item));
                    }
                }
            }
            // T must be a type that List<IDashboard> converts to, such as IEnumerable<IDashboard>;
            // otherwise the cast throws InvalidCastException.
            return (T)(object)dashboardList;
        }
    }
}
