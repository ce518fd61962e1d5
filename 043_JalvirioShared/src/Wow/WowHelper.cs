/*
 * Reports process and OS bitness from IntPtr.Size and PROCESSOR_ARCHITEW6432, which Windows sets
 * for a 32-bit process on 64-bit Windows, and picks the matching Program Files folder.
 */
using System;

namespace Jalvirio.Shared.Wow
{
    public class WowHelper
    {
        public static Wow GetWoW()
        {
            if (8 == IntPtr.Size && String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")))
            {
                return Wow.X64;
            }
            if (4 == IntPtr.Size && !String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")))
            {
                return Wow.X64_OF_X86;
            }
            return Wow.X86;
        }

        public static string GetProgramPath()
        {
            // Both 64-bit OS cases, native and WOW64, yield the ProgramFiles(x86) path.
            if (8 == IntPtr.Size || !String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }
            return Environment.GetEnvironmentVariable("ProgramFiles");
        }

        public static bool IsVistaOrHigher
        {
            get { return Environment.OSVersion.Version.Major >= 6; }
        }
    }
}
