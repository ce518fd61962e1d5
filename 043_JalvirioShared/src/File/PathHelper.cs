/*
 * Finds the directory a given number of levels above an existing directory, and deletes directory
 * trees recursively. Failures come back as null or false rather than exceptions. The level-based
 * Delete finds its target through GetParent, so it removes an ancestor, not the given path.
 */
using System;
using System.IO;

namespace Jalvirio.Shared.File
{
    public class PathHelper
    {
        public static string GetParent(string path, int level)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    return null;
                }

                if (!Directory.Exists(path))
                {
                    return null;
                }

                DirectoryInfo parent = new DirectoryInfo(path).Parent;

                string result = parent != null
                    ? parent.FullName
                    : null;

                // The first Parent lookup covers level 1, so the loop adds level-1 steps, and a
                // level of 0 or less acts like 1; for example, "/a/b/c" with level 2 gives "/a".
                for (var i = 1; i < level; i++)
                {
                    // Returns null once the root is passed or an ancestor is missing.
                    if (result == null || !Directory.Exists(result))
                    {
                        return null;
                    }

                    parent = Directory.GetParent(result);

                    result = parent != null
                        ? parent.FullName
                        : null;

                }
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }


        public static bool Delete(string path, int level)
        {
            try
            {
                string dir = GetParent(path, level);
                if (dir == null || !Directory.Exists(dir))
                {
                    return false;
                }
                // Passing true also removes everything inside the ancestor.
                Directory.Delete(dir, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool Delete(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                {
                    return false;
                }
                Directory.Delete(path, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
