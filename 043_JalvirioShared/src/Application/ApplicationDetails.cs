/*
 * Reads the product name, description, version and company from an assembly's metadata, with a
 * fallback when an attribute is missing.
 */
using System.Reflection;

namespace Jalvirio.Shared.Application
{
    /// <summary>
    /// Reads the product details an assembly carries in its assembly attributes.
    /// </summary>
    public static class ApplicationDetails
    {
        public static string GetProductName(Assembly assembly)
        {
            var attribute = assembly.GetCustomAttribute<AssemblyProductAttribute>();
            // Without an AssemblyProduct attribute the simple assembly name is used, for example
            // "MyTool" for MyTool.dll.
            return attribute != null ? attribute.Product : assembly.GetName().Name;
        }

        public static string GetProductDescription(Assembly assembly)
        {
            var attribute = assembly.GetCustomAttribute<AssemblyDescriptionAttribute>();
            // Description and company fall back to an empty string rather than null.
            return attribute != null ? attribute.Description : string.Empty;
        }

        public static string GetProductVersion(Assembly assembly)
        {
            return assembly.GetName().Version.ToString();
        }

        public static string GetCompanyName(Assembly assembly)
        {
            var attribute = assembly.GetCustomAttribute<AssemblyCompanyAttribute>();
            return attribute != null ? attribute.Company : string.Empty;
        }
    }
}
