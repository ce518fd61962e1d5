/*
 * Resolves serialized type names against the running build by replacing the Version part of the
 * recorded assembly name with the executing assembly's version.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;

namespace Jalvirio.Fdm.Common.BusinessEntities.Templates
{
    public sealed class TemplateDeserializationBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {

            var currentAssembly = Assembly.GetExecutingAssembly();
            var currentVersion = currentAssembly.GetName().Version;
            
            var versionToAssign = string.Format(CultureInfo.InvariantCulture, "Version={0}", currentVersion);

            var indexFoundVersion = assemblyName.IndexOf("Version");
            var endOfVersion = assemblyName.IndexOf(",", indexFoundVersion);
            // Cuts from "Version" to the next comma, so "Asm, Version=A, Culture=neutral" becomes
            // "Asm, , Culture=neutral".
            assemblyName = assemblyName.Remove(indexFoundVersion, endOfVersion - indexFoundVersion);

            var indexOfStartVersion = assemblyName.IndexOf(",");
            // Inserting two characters past the first comma skips ", " and gives "Asm, Version=B,
            // Culture=neutral", with B the current version.
            assemblyName = assemblyName.Insert(indexOfStartVersion + 2, versionToAssign);

            // The following line of code returns the type.    
            var typeToDeserialize = Type.GetType(string.Format(CultureInfo.InvariantCulture, "{0}, {1}", typeName, assemblyName));

            return typeToDeserialize;

        }
    }
}
