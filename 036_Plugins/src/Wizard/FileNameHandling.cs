/*
 * Validates the export target path and maps export formats to file extensions. IsFileNameValid
 * applies its checks in layers: the name must be non-empty, constructible as a FileInfo and not
 * end in a separator. Its directory must already exist, and it must carry the expected extension
 * or be a bare name that does not end in a dot. CheckForExistingFile combines FilePath and
 * FileName from the wizard state, asks before overwriting an existing file, and records the answer
 * in OverwriteFile.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security;
using System.Windows.Forms;

namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
	internal static class FileNameHandling
	{
		#region Constants

		private const string FileExtensionFdm = ".fdm";

		private const string FileExtensionXls = ".xls";

		private const string FileExtensionCsv = ".csv";

		private const string FileExtensionSettings = ".zip";

		#endregion

		#region Public methods

		/// <summary>
		/// Checks if the filename is valid.
		/// </summary>
		public static bool IsFileNameValid(string userInput, Common.Interfaces.Enums.FileFormatType expectedExtension)
		{
			try
			{
				string fullFileName = userInput;
				if (string.IsNullOrEmpty(fullFileName))
				{
					return false;
				}

				if (!IsFileNameValid(fullFileName))
				{
					return false;
				}

				// A trailing separator names a directory, not a file.
				string directorySeparatorChar = string.Format(CultureInfo.InvariantCulture, "{0}", Path.DirectorySeparatorChar);
				if (fullFileName.EndsWith(directorySeparatorChar, StringComparison.OrdinalIgnoreCase))
				{
					return false;
				}

				// Check existence of directory
				string dir = Path.GetDirectoryName(fullFileName);
				// A bare name such as "out.csv" has an empty directory part and is rejected, so a
				// rooted or relative path with a folder is required.
				if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
				{
					return false;
				}

				// Check extension
				if (Path.HasExtension(fullFileName))
				{
					string extension = Path.GetExtension(fullFileName);
					// Formats with no mapping yield an empty expected extension, so any actual
					// extension fails this comparison.
					if (string.Compare(extension, GetFileExtension(expectedExtension), StringComparison.OrdinalIgnoreCase) != 0)
					{
						return false;
					}
				}
				else // Check for (potential) filename
				{
					string filename = Path.GetFileName(fullFileName);
					if (string.IsNullOrEmpty(filename) || filename.EndsWith(".", StringComparison.OrdinalIgnoreCase))
					{
						return false;
					}
				}

				return true;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}

		/// <summary>
		/// CSV and FdmCsv share ".csv"; unmapped formats return an empty string.
		/// </summary>
		public static string GetFileExtension(Common.Interfaces.Enums.FileFormatType formatType)
		{
			switch (formatType)
			{
				case Common.Interfaces.Enums.FileFormatType.Binary:
					return FileExtensionFdm;
				case Common.Interfaces.Enums.FileFormatType.Excel2003:
					return FileExtensionXls;
				case Common.Interfaces.Enums.FileFormatType.CSV:
				case Common.Interfaces.Enums.FileFormatType.FdmCsv:
					return FileExtensionCsv;
				case Common.Interfaces.Enums.FileFormatType.Settings:
					return FileExtensionSettings;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Check for existing file
		/// </summary>
		/// <param name="parent"></param>
		/// <param name="exportWizardState"></param>
		/// <returns>true - File does not exist or user has chosen to overwrite it.
		///          false - File exists and user has chosen to abort.</returns>
		public static bool CheckForExistingFile(IWin32Window parent, ExportWizardState exportWizardState)
		{
			try
			{
				string filepath = exportWizardState.FilePath;
				string filename = exportWizardState.FileName;

				// A missing path or name returns false, the same result as the user declining to
				// overwrite.
				if (string.IsNullOrEmpty(filepath) || string.IsNullOrEmpty(filename))
				{
					return false;
				}

				FileInfo fileToCheck = new FileInfo(Path.Combine(filepath, filename));

				if (fileToCheck.Exists)
				{
					string message = string.Format(CultureInfo.InvariantCulture, Common.Resources.Export.Resources.Str_OverrideFileText, filename);
					DialogResult result =
						MessageBox.Show(parent, message, Common.Resources.Export.Resources.Str_OverrideFileTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

					exportWizardState.OverwriteFile = result == DialogResult.Yes;

					if (!exportWizardState.OverwriteFile)
					{
						return false;
					}
				}
			}
			catch (SecurityException)
			{
			}
			catch (ArgumentException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
			catch (PathTooLongException)
			{
			}
			catch (NotSupportedException)
			{
			}

			return true;
		}
		#endregion

		#region Private methods

		/// <summary>
		/// The FileInfo constructor rejects malformed paths by throwing one of the caught
		/// exceptions, and each of them maps to false here.
		/// </summary>
		private static bool IsFileNameValid(string fullFileName)
		{
			try
			{
				// We use the FileInfo framework class to check the filename, as this class does only checks for the filename, not for existence.
				new FileInfo(fullFileName);

				return true;
			}
			catch (ArgumentException)
			{
			}
			catch (PathTooLongException)
			{
			}
			catch (SecurityException)
			{
			}
			catch (NotSupportedException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}

			return false;
		}
		#endregion
	}
}
