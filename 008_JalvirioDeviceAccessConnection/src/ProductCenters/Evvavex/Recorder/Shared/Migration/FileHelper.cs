/*
 * Reads a fixed-width character field, cuts it at the first double NUL and removes any single NULs
 * left, e.g. "AB\0C\0\0xy" becomes "ABC".
 */
using System;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    internal class FileHelper
    {
        public static string GetCharString(EndianBinaryReader br, int length)
        {
            var result = new string(br.ReadChars(length));
            if(result.IndexOf("\0\0") < 0)
            {
                // Without a double NUL the whole field is kept, and only its single NULs are
                // removed.
                return result.Replace("\0", "");
            }
            return result.Substring(0, result.IndexOf("\0\0")).Replace("\0", "");
        }
    }
}
