/*
 * Tells whether the operating system, not the process, is 64-bit.
 */
using System;

namespace Jalvirio.Shared.Platform
{
    public static class PlatformHelper
    {
        public static bool IsOS64Bit()
        {
            return Environment.Is64BitOperatingSystem;
        }
    }
}
