/*
 * Maps numeric error codes to localized text by loading a satellite resource assembly from a
 * culture-named folder beside the executing assembly. The constructor picks the culture, finds the
 * folder and builds ResXManager. The lookup methods turn a code into an enum key through
 * EnumHelper and then fetch the string with that key. If construction fails, ResXManager stays
 * null and every lookup returns null.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;

using Jalvirio.Shared.Enumeration;

namespace Jalvirio.Shared.ErrorCodes
{
    public class ErrorCodeHelper
    {
        public ErrorCodeHelper(Type enumType, string resxClassName, string resxBaseName, string defaultCulture, bool useUICulture)
        {
            try
            {
                UIKeyText = "Id: ";
                EnumType = enumType;
                CultureInfo culture = useUICulture ? Thread.CurrentThread.CurrentUICulture : Thread.CurrentThread.CurrentCulture;
                // CodeBase is a URI string, so the folder is turned back into a local path through
                // Uri.LocalPath.
                string executingDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                string resxDir = new Uri(executingDir).LocalPath + "\\" + culture;
                if (!Directory.Exists(resxDir))
                {
                    // When no folder exists for the thread's culture, the given default culture is
                    // tried, or en-US when none is given.
                    defaultCulture = string.IsNullOrEmpty(defaultCulture) ? "en-US" : defaultCulture;
                    resxDir = new Uri(executingDir).LocalPath + "\\" + defaultCulture;
                    culture = new CultureInfo(defaultCulture);
                }
                if (!Directory.Exists(resxDir))
                    throw new FileNotFoundException("Resource not found: " + resxDir);
                AssemblyName assemblyName = new AssemblyName();
                assemblyName.CodeBase = resxDir + "\\" + resxBaseName + ".resources.dll";
                // With resxBaseName "App", resxClassName "Errors" and culture en-US, this loads
                // en-US\App.resources.dll and reads the resource set App.Errors.en-US.
                ResXManager = new ResourceManager(resxBaseName + "." + resxClassName + "." + culture, Assembly.Load(assemblyName));
            }
            catch (Exception ex)
            {
                // Any failure, including the FileNotFoundException above, is only written to the
                // console.
                Console.Out.WriteLine("Can't find the specified resource file: " + ex.Message);
            }
        }

        public ErrorCodeHelper(string uiKeyText, Type enumType, string resxClassName, string resxBaseName, string defaultResx, bool useUICulture)
            : this(enumType, resxClassName, resxBaseName, defaultResx, useUICulture)
        {
            // This runs after the chained constructor, so it replaces the "Id: " default.
            UIKeyText = uiKeyText;
        }

        private string UIKeyText { get; set; }

        private Type EnumType { get; set; }

        public ResourceManager ResXManager { get; set; }

        public string GetErrorText(long errorCode)
        {
            if (ResXManager == null)
                return null;
            var key = EnumHelper.GetKeyByValue(EnumType, errorCode);
            // A code with no matching key gives null rather than an exception.
            return key == null ? null : ResXManager.GetString(key.ToString());
        }

        public string GetErrorTextWithKey(long errorCode)
        {
            // UIKeyText and the code are appended even when the text lookup gave null, so code 42
            // yields "Id: 42" with the default prefix.
            return ResXManager == null ? null : GetErrorText(errorCode) + UIKeyText + errorCode;
        }

        public string AppendErrorText(string message, long errorCode)
        {
            // An empty message gives null instead of a bare prefix.
            if (string.IsNullOrEmpty(message) || ResXManager == null)
                return null;
            return message + UIKeyText + GetErrorText(errorCode);
        }
    }
}
