using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Resources.Export;
using Jalvirio.Fdm.Common.Resources.Import;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Files
{
    public class DatabaseSettings : ISettingsFile
    {
        private readonly IDatabaseService _databaseService;

        public DatabaseSettings(IDatabaseService databaseService)
        {
            _databaseService = databaseService;
        }

        /// <summary>
        /// Filename of the settings file.
        /// </summary>
        public string FileName { get { return "Database.settings"; } }

        /// <summary>
        /// Category of the settings in the settings file.
        /// </summary>
        public SettingsCategory Category { get { return SettingsCategory.Codemeter; } }

        /// <summary>
        /// Returns is information in the settings file can be exported.
        /// </summary>
        public bool CanExport { get { return true; } }

        /// <summary>
        /// Creates Stream out of the settings for the export.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <returns>
        /// A stream with the content in binary form.
        /// </returns>
        public Stream CreateExportStream(ExportSettingsOptions options)
        {
            try
            {
                IDictionary<string, string> allSettings = _databaseService.StructuralDatabaseLayer.GetAllSettings();
                Binaries.DatabaseSetting allSettingsForExport = new Binaries.DatabaseSetting(allSettings);

                IFormatter formatter = new BinaryFormatter();
                MemoryStream stream = new MemoryStream();

                formatter.Serialize(stream, allSettingsForExport);
                stream.Seek(0, SeekOrigin.Begin);
                return stream;
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, Jalvirio.Fdm.Common.Resources.Export.Resources.ExportSettings_CannotCreateFileDatabaseAccessFailed, FileName);
                throw new InvalidOperationException(message, ex);
            }
        }

        /// <summary>
        /// Determines whether this instance can import the specified file name.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="stream">Stream of the file.</param>
        /// <returns>
        ///   <c>true</c> if this instance can import the specified file name; otherwise, <c>false</c>.
        /// </returns>
        public bool CanImport(string fileName, Stream stream)
        {
            return string.Equals(fileName, FileName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Imports from stream.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="importState">State of the import</param>
        /// <returns></returns>
        public IList<SettingsProgressResult> ImportFromStream(string fileName, Stream stream, ImportState importState)
        {
            var result = new List<SettingsProgressResult>();
            var formatter = new BinaryFormatter {Binder = new DeserializationBinder(), AssemblyFormat = FormatterAssemblyStyle.Simple};

            Binaries.DatabaseSetting desierialized = (Binaries.DatabaseSetting) formatter.Deserialize(stream);

            result.Add(AddSettingsToDatabase(desierialized, fileName));
            return result;
        }

        public IEnumerable<string> GetHostNames(string fileName, Stream stream)
        {
            return Common.BusinessEntities.Linq.Enumerable.Empty<string>();
        }

        /// <summary>
        /// Adds the settings to database.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <param name="fileName"></param>
        private SettingsProgressResult AddSettingsToDatabase(Binaries.DatabaseSetting setting, string fileName)
        {
            foreach (var dbSetting in setting.Settings)
            {
                _databaseService.StructuralDatabaseLayer.SetSetting(dbSetting.Key, dbSetting.Value);
            }

            // All is done.
            {
                string message = string.Format(CultureInfo.InvariantCulture, Jalvirio.Fdm.Common.Resources.Import.Resources.ImportSettings_ImportSuccessful, FileName);
                return new SettingsProgressResult(SettingsResult.Success, SettingsCategory.Codemeter, message, fileName);
            }
        }
    }

    public class DeserializationBinder : SerializationBinder
    {
        /// <summary>
        /// Modifies an existing Version information before deserializing.
        /// Since V1.2 Update 1 the Version information has the complete assembly information. 
        /// For Compatibility reasons we modify it to the current Version.
        /// <remarks>
        /// May have to be adapted with each release. Build and Revision are ignored.
        /// </remarks>
        /// </summary>
        /// <param name="assemblyName"></param>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public override Type BindToType(string assemblyName, string typeName)
        {
            var jalvirioAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            var currentVersion = jalvirioAssembly.GetName().Version;
            string newVersionInfo = string.Format(CultureInfo.InvariantCulture, "Version={0}", currentVersion);

            var indexOfVersion = assemblyName.IndexOf("Version");
            var indexOfFirstComma = assemblyName.IndexOf(",", indexOfVersion);

            assemblyName = assemblyName.Remove(indexOfVersion, indexOfFirstComma - indexOfVersion);

            var indexOfNameSplit = assemblyName.IndexOf(",");
            assemblyName = assemblyName.Insert(indexOfNameSplit + 2, newVersionInfo);

            Type resultType = Type.GetType(string.Format(CultureInfo.InvariantCulture, "{0}, {1}",  typeName, assemblyName));

            if (resultType == null || !IsPermittedType(resultType))
            {
                throw new SerializationException(string.Format(CultureInfo.InvariantCulture, "Type '{0}' is not expected in a settings file.", typeName));
            }

            return resultType;
        }

        private static bool IsPermittedType(Type type)
        {
            if (type.IsArray)
            {
                return IsPermittedType(type.GetElementType());
            }

            if (type.IsGenericType)
            {
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsPermittedType(argument))
                    {
                        return false;
                    }
                }
            }

            if (type.Assembly == System.Reflection.Assembly.GetExecutingAssembly() || type.Assembly.GetName().Name.StartsWith("Jalvirio.", StringComparison.Ordinal) || type.Assembly == typeof(AutoRanging.UnitId).Assembly)
            {
                return true;
            }

            if (type.Assembly != typeof(object).Assembly)
            {
                return false;
            }

            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid))
            {
                return true;
            }

            return type.IsGenericType && type.Namespace == "System.Collections.Generic";
        }
    }
}
