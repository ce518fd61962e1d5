// Stand-in for System.Runtime.MemoryFailPoint, which Mono 6.8 leaves unimplemented (its
// constructor throws NotImplementedException). Compiled into the parts that reserve memory
// (012, 021) when they are built off Windows; on Windows the framework's own class is used.
// It checks the request against the memory the system reports as available and, like the
// framework's class, throws InsufficientMemoryException when the request can't be met.
using System.IO;

namespace System.Runtime
{
    internal sealed class MemoryFailPoint : IDisposable
    {
        public MemoryFailPoint(int sizeInMegabytes)
        {
            if (sizeInMegabytes <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(sizeInMegabytes));
            }

            long available = AvailableMegabytes();
            if (available >= 0 && sizeInMegabytes > available)
            {
                throw new InsufficientMemoryException(
                    "Requested " + sizeInMegabytes + " MB, " + available + " MB available.");
            }
        }

        public void Dispose()
        {
        }

        /// <summary>MemAvailable from /proc/meminfo in MB, -1 when the system doesn't say.</summary>
        private static long AvailableMegabytes()
        {
            const string MemInfo = "/proc/meminfo";
            if (!File.Exists(MemInfo))
            {
                return -1;
            }

            foreach (string line in File.ReadAllLines(MemInfo))
            {
                if (line.StartsWith("MemAvailable:", StringComparison.Ordinal))
                {
                    string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    return long.Parse(parts[1]) / 1024;
                }
            }

            return -1;
        }
    }
}
