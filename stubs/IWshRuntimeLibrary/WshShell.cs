// Stand-in for IWshRuntimeLibrary (the Windows Script Host COM interop), used by 047's FdmTrayIconInstaller.
// No Windows shell here: a saved shortcut is a plain text file at the shortcut's path that holds the target path,
// not a binary Windows .lnk file.
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string FullName { get; }
        string TargetPath { get; set; }
        void Save();
    }

    public class WshShell
    {
        /// <summary>Returns the shortcut at pathLink (read from the file where one is there already).</summary>
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }

        private class WshShortcut : IWshShortcut
        {
            public WshShortcut(string pathLink)
            {
                FullName = Path.GetFullPath(pathLink);
                if (File.Exists(FullName))
                {
                    TargetPath = File.ReadAllText(FullName).Trim();
                }
            }

            public string FullName { get; }

            public string TargetPath { get; set; }

            public void Save()
            {
                File.WriteAllText(FullName, (TargetPath ?? string.Empty) + "\n");
            }
        }
    }
}
