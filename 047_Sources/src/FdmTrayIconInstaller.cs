/*
 * Installer hooks that make the tray icon program start with Windows and appear in the common
 * Programs menu. Install writes an auto-run value under HKLM for the tray executable and adds a
 * Start menu shortcut. Rollback and Uninstall remove both, and Uninstall also deletes the
 * installer's log and state files beside this assembly. Registry subpaths depend on
 * WowHelper.GetWoW(), and the shortcut folder is read from the product's registry key. After a
 * commit the tray program is started, and each of these steps logs its exceptions instead of
 * letting the setup fail.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Jalvirio.Shared.Logging;
using Jalvirio.Shared.Wow;
using IWshRuntimeLibrary;
using Microsoft.Win32;
using File = System.IO.File;
using Process = System.Diagnostics.Process;

namespace Jalvirio.Fdm.Automatic.TrayIconApplication
{
	[RunInstaller(true)]
	public class FdmTrayIconInstaller : Installer
	{
		private const string StrAutoRunDir = @"Software\Microsoft\Windows\CurrentVersion\Run";
		private const string StrAutoRunWow6432Dir = @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Run";
		private const string StrFdmDir = @"Software\Landezo+Dradalio\FieldDataManager";
		private const string StrFdmWow6432Dir = @"Software\Wow6432Node\Landezo+Dradalio\FieldDataManager";
		/// <summary>
		/// CSIDL value of the common Programs folder, used only when the system is older than
		/// Vista.
		/// </summary>
		private const int CSIDL_COMMON_PROGRAMS = 0x0017; // for the path to the All Users' Programs menu folder 
		private readonly string TrayIconName = EH.Fdm.Common.Branding.Properties.Resources.TrayIconExeName;
		private readonly string TrayIconShortName = EH.Fdm.Common.Branding.Properties.Resources.TrayIconShortName;
		private readonly EventLogger logger = EventLogger.Instance;
		private readonly System.ComponentModel.IContainer components;
		/// <summary>
		/// Known-folder ID of the same common Programs folder, used on Vista and later.
		/// </summary>
		private readonly Guid FOLDERID_CommonPrograms = new Guid("0139D44E-6AFE-49F2-8690-3DAFCAE6FFB8");

		[DllImport("shell32.dll")]
		static extern bool SHGetSpecialFolderPath(
			IntPtr hwndOwner,
			[Out] StringBuilder lpszPath,
			int nFolder,
			bool fCreate);

		[DllImport("shell32.dll")]
		static extern int SHGetKnownFolderPath(
			[MarshalAs(UnmanagedType.LPStruct)] Guid rfid,
			uint dwFlags,
			IntPtr hToken,
			out IntPtr pszPath);

		public FdmTrayIconInstaller()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Run key subpath for the current WoW mode. X64_OF_X86 selects the Wow6432Node path, None
		/// logs an error and yields an empty path, and unlisted values throw.
		/// </summary>
		private string AutoRunDir
		{
			get
			{
				switch (WowHelper.GetWoW())
				{
					case Wow.None:
						logger.Error("FdmTrayIconInstaller.AutoRunDir not known: None.");
						return string.Empty;
					case Wow.X86:
					case Wow.X64:
						return StrAutoRunDir;
					case Wow.X64_OF_X86:
						return StrAutoRunWow6432Dir;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		/// <summary>
		/// Same mapping as AutoRunDir, applied to the product's own key, which holds the shortcut
		/// folder name.
		/// </summary>
		private string FdmDir
		{
			get
			{
				switch (WowHelper.GetWoW())
				{
					case Wow.None:
						logger.Error("FdmTrayIconInstaller.FdmDir not known: None.");
						return string.Empty;
					case Wow.X86:
					case Wow.X64:
						return StrFdmDir;
					case Wow.X64_OF_X86:
						return StrFdmWow6432Dir;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		/// <summary>
		/// True only when the Run key opens and holds a value named TrayIconShortName.
		/// </summary>
		private bool AutoStartRegEntryExists()
		{
			var regEntryExists = false;
			using (RegistryKey autoRunKey = Registry.LocalMachine.OpenSubKey(AutoRunDir, true))
			{
				if (autoRunKey != null && autoRunKey.GetValue(TrayIconShortName) != null)
				{
					regEntryExists = true;
				}
				return regEntryExists;
			}
		}

		private void UnRegisterTrayIcon()
		{
			using (RegistryKey autoRunKey = Registry.LocalMachine.OpenSubKey(AutoRunDir, true))
			{
				if (autoRunKey == null)
				{
					return;
				}
				// Passing false makes a missing value be ignored rather than throw.
				autoRunKey.DeleteValue(TrayIconShortName, false);
			}
		}

		private void RegisterTrayIcon()
		{
			// The first statement creates the Run key if it is absent. The reopen that follows
			// supplies the writable handle used below.
			RegistryKey autoRunRegKey = Registry.LocalMachine.OpenSubKey(AutoRunDir, true) ??
			                            Registry.LocalMachine.CreateSubKey(AutoRunDir);
			autoRunRegKey = Registry.LocalMachine.OpenSubKey(AutoRunDir, true);

			if (autoRunRegKey == null)
			{
				return;
			}

			// The value is the installer assembly's folder plus the exe name. For example,
			// AssemblyPath C:\App\Setup.dll and exe name Tray give C:\App\Tray.exe.
			autoRunRegKey.SetValue(TrayIconShortName, Path.GetDirectoryName(Context.Parameters["AssemblyPath"]) + "\\" + TrayIconName + ".exe");
			autoRunRegKey.Close();
		}

		/// <summary>
		/// Tray executable beside the application path reported by the controller. It is null when
		/// that path or its directory is unknown.
		/// </summary>
		private string TrayIconPath
		{
			get
			{
				if (FdmTrayIconController.Instance.GetFdmApplicationPath() == null)
				{
					return null;
				}
				string directoryName = Path.GetDirectoryName(FdmTrayIconController.Instance.GetFdmApplicationPath());
				if (string.IsNullOrEmpty(directoryName))
				{
					return null;
				}
				return Path.Combine(directoryName, TrayIconName + ".exe");
			}
		}

		private bool IsTrayIconRunning
		{
			get
			{
				Process[] trayIconProcesses = Process.GetProcessesByName(TrayIconName);
				return trayIconProcesses.Length > 0;
			}
		}

		private void AddTrayIconLink()
		{
			if (ExistsTrayIconLink)
			{
				return;
			}
			try
			{
				if (TrayIconPath == null)
				{
					return;
				}

				// CreateShortcut builds the shortcut in memory, and Save writes the .lnk file to
				// TrayIconLinkPath.
				var lnk = (IWshShortcut)new WshShell().CreateShortcut(TrayIconLinkPath);
				lnk.TargetPath = TrayIconPath;
				lnk.Save();
			}
			catch (Exception)
			{
				//Nothing should happen if the Startmenu entry cannot be created.
			}
		}

		private void RemoveTrayIconLink()
		{
			if (!ExistsTrayIconLink)
			{
				return;
			}
			File.Delete(TrayIconLinkPath);
		}

		private bool ExistsTrayIconLink
		{
			get { return System.IO.File.Exists(TrayIconLinkPath); }
		}

		private string TrayIconLinkPath
		{
			get
			{
				// 260 characters is the buffer the older shell call fills.
				var path = new System.Text.StringBuilder(260);
				IntPtr ptr;
				if (WowHelper.IsVistaOrHigher)
				{
					if (SHGetKnownFolderPath(FOLDERID_CommonPrograms, 0, IntPtr.Zero, out ptr) == 0)
					{
						path.Append(System.Runtime.InteropServices.Marshal.PtrToStringUni(ptr));
						System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ptr);
					}
					// The separator is appended even when the lookup fails, leaving only a
					// backslash as the base path.
					path.Append("\\");
				}
				else
				{
					SHGetSpecialFolderPath(IntPtr.Zero, path, CSIDL_COMMON_PROGRAMS, false);
				}
				// With Programs folder P and ShortcutFolder F, the result is P\F\N.lnk. An empty
				// ShortcutFolder places the link directly in P. N comes from the TrayIconName
				// resource, not from the exe name held in the field of the same name.
				var applicationLinkFolder = System.IO.Path.Combine(path.ToString(), ApplicationLinkPath);
				return System.IO.Path.Combine(applicationLinkFolder, EH.Fdm.Common.Branding.Properties.Resources.TrayIconName + ".lnk");
			}
		}

		/// <summary>
		/// ShortcutFolder value from the product key, or an empty string when the key is missing or
		/// the value is missing or not a string.
		/// </summary>
		private string ApplicationLinkPath
		{
			get
			{
				using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(FdmDir, false))
				{
					if (regKey == null)
					{
						return string.Empty;
					}
					var linkPath = regKey.GetValue("ShortcutFolder") as string;
					return linkPath ?? string.Empty;
				}
			}
		}

		/// <summary>
		/// Returns false and logs the path instead of throwing when the delete fails.
		/// </summary>
		private bool TryToDelete(string filePath)
		{
			try
			{
				File.Delete(filePath);
				return true;
			}
			catch (Exception)
			{
				logger.Error("FdmTrayIconInstaller.TryToDelete. Can't delete file {0}", filePath);
			}

			return false;
		}

		public override void Install(IDictionary stateSaver)
		{
			try
			{
				base.Install(stateSaver);
				// An existing entry is removed and written again, so the value is rewritten with
				// the current install folder.
				if (!AutoStartRegEntryExists())
				{
					RegisterTrayIcon();
				}
				else
				{
					UnRegisterTrayIcon();
					RegisterTrayIcon();
				}
				AddTrayIconLink();
			}
			catch (Exception exc)
			{
				logger.Error("FdmTrayIconInstaller.Install Error: " + exc.Message);
			}
		}

		public override void Rollback(IDictionary savedState)
		{
			try
			{
				base.Rollback(savedState);
				if (AutoStartRegEntryExists())
				{
					UnRegisterTrayIcon();
				}
				RemoveTrayIconLink();
			}
			catch (Exception exc)
			{
				logger.Error("FdmTrayIconInstaller.Rollback Error: " + exc.Message);
			}
		}

		public override void Uninstall(IDictionary savedState)
		{
			try
			{
				base.Uninstall(savedState);
				if (AutoStartRegEntryExists())
				{
					UnRegisterTrayIcon();
				}
				RemoveTrayIconLink();

				// Folder of this installer assembly, where the log and state files are looked for.
				string assemblyFilePath = System.IO.Path.GetDirectoryName(Assembly.GetAssembly(GetType()).Location);

				if (!string.IsNullOrEmpty(assemblyFilePath))
				{
					// Files are named after the tray exe, for example Tray.InstallLog and
					// Tray.InstallState. A failed delete is only logged.
					string installFile = Path.Combine(assemblyFilePath, string.Format("{0}.InstallLog", EH.Fdm.Common.Branding.Properties.Resources.TrayIconExeName));
					if (File.Exists(installFile))
					{
						TryToDelete(installFile);
					}

					installFile = Path.Combine(assemblyFilePath, string.Format("{0}.InstallState", EH.Fdm.Common.Branding.Properties.Resources.TrayIconExeName));
					if (File.Exists(installFile))
					{
						TryToDelete(installFile);
					}
				}

			}
			catch (Exception exc)
			{
				logger.Error("FdmTrayIconInstaller.Uninstall Error: " + exc.Message);
			}
		}

		/// <summary>
		/// Runs after the install commits. It waits two seconds, then starts the tray program from
		/// TrayIconPath, and starts nothing when that path is null.
		/// </summary>
		private void FdmTrayIconInstaller_Committed(object sender, InstallEventArgs e)
		{
			try
			{
				if (TrayIconPath == null)
				{
					return;
				}

				Thread.Sleep(2000);
				Process.Start(new System.Diagnostics.ProcessStartInfo(TrayIconPath));
			}
			catch (Exception exc)
			{
				logger.Error("FdmTrayIconInstaller.FdmTrayIconInstaller_Committed Error: " + exc.Message);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Subscribes the Committed handler so the tray program is launched after a successful
		/// commit.
		/// </summary>
		private void InitializeComponent()
		{
			Committed += FdmTrayIconInstaller_Committed;
		}
	}
}
