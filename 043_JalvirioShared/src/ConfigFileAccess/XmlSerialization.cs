namespace Jalvirio.Shared.ConfigFileAccess
{
    /// <summary>
    /// XML settings of the types that are written to configuration files.
    /// </summary>
    public static class XmlSerialization<T>
    {
        /// <summary>The XML namespace of the root elements of these files.</summary>
        public const string XmlNamespace = "urn:jalvirio:shared:configfileaccess";
    }
}
