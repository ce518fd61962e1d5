/*
 * Moves the user administration settings between the access control service and a binary settings
 * file. Export serializes the current settings with a BinaryFormatter into a memory stream. Import
 * deserializes that stream, writes the settings to the database and then hands them to the access
 * control service. The file name must match and the stream must deserialize before import is
 * offered.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using Jalvirio.Fdm.Common.ArchivService.Settings.Binaries;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Files
{
	internal class UserAdministrationSettingsFile : ISettingsFile
	{
		private readonly IAccessControlService _accessControlService;
		private readonly IDatabaseService _databaseService;

		public UserAdministrationSettingsFile(IAccessControlService accessControlService, IDatabaseService databaseService)
		{
			_accessControlService = accessControlService;
			_databaseService = databaseService;
		}

		public string FileName
		{
			get { return @"UserAdministration.settings"; }
		}

		public SettingsCategory Category
		{
			get { return SettingsCategory.UserAdministration; }
		}

		public bool CanExport
		{
			get { return true; }
		}

		/// <summary>
		/// Any failure while reading or serializing is rethrown as an InvalidOperationException,
		/// with the original exception kept as its inner exception.
		/// </summary>
		public Stream CreateExportStream(ExportSettingsOptions options)
		{
			try
			{
				IUserAdminSettings userAdminSettings = _accessControlService.UserAdministrationSettings;

				UserAdministrationSetting userAdministrationSetting = new UserAdministrationSetting(userAdminSettings);

				BinaryFormatter binaryFormatter = new BinaryFormatter();

				MemoryStream memoryStream = new MemoryStream();
				binaryFormatter.Serialize(memoryStream, userAdministrationSetting);

				// Rewinds the stream so the caller reads the serialized data from its first byte.
				memoryStream.Seek(0L, SeekOrigin.Begin);
				return memoryStream;
			}
			catch (Exception x)
			{
				string message = string.Format(CultureInfo.InvariantCulture, Resources.Export.Resources.ExportSettings_CannotCreateFileDatabaseAccessFailed, FileName);
				throw new InvalidOperationException(message, x);
			}
		}

		public bool CanImport(string fileName, Stream stream)
		{
			try
			{
				// The name comparison ignores case, so "useradministration.SETTINGS" matches. A
				// full deserialization then checks the content, and any exception from either step
				// yields false instead of propagating.
				return string.Equals(fileName, FileName, StringComparison.OrdinalIgnoreCase) && CreateFromStream(stream) != null;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public IList<SettingsProgressResult> ImportFromStream(string fileName, Stream stream, ImportState importState)
		{
			UserAdministrationSetting getLocalUnitsSetting = CreateFromStream(stream);

			IUserAdminSettings getLocalUnitsSettings = getLocalUnitsSetting.Settings;
			// The database is updated first, so if that call throws, the access control service
			// keeps its previous settings.
			_databaseService.StructuralDatabaseLayer.UpdateUserAdminSettings(getLocalUnitsSettings);
			_accessControlService.UserAdministrationSettings = getLocalUnitsSettings;

			string message = string.Format(CultureInfo.InvariantCulture, Resources.Import.Resources.ImportSettings_ImportSuccessful, fileName);
			// A successful import always returns exactly one Information entry.
			return new List<SettingsProgressResult>() { new SettingsProgressResult(SettingsResult.Information, Category, message, fileName) };

		}

		public IEnumerable<string> GetHostNames(string fileName, Stream stream)
		{
			// The settings are not tied to any host, so no host names are reported.
			return Enumerable.Empty<string>();
		}

		private UserAdministrationSetting CreateFromStream(Stream stream)
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter
			{
				Binder = new DeserializationBinder(),
				AssemblyFormat = FormatterAssemblyStyle.Simple
			};

			// The cast throws if the stream holds some other type, and any deserialization error
			// propagates to the caller.
			return (UserAdministrationSetting)binaryFormatter.Deserialize(stream);
		}
	}
}
