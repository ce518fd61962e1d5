/*
 * Opens, deletes, slices and joins files on disk with FileStream and BinaryReader. The Create
 * overloads make the target directory if needed and hand an open write stream to the caller, who
 * must dispose it; on any exception they return null instead of throwing. DeleteAll removes files
 * matching a name pattern, while Copy and Merge write a byte range or a buffer plus a whole file
 * into a destination and let exceptions propagate.
 */
using System;
using System.IO;
using System.Text;

namespace Jalvirio.Shared.File
{
    public class FileHelper
    {
        public static FileStream Create(string dir, string fileName, bool append)
        {
            try
            {
                if (string.IsNullOrEmpty(fileName))
                    return null;
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                // dir and fileName are joined by plain concatenation, so dir needs a trailing
                // separator: "logs/" and "a.txt" give "logs/a.txt". Append opens an existing file
                // at its end; otherwise the file is created or truncated.
                if (append && System.IO.File.Exists(dir + fileName))
                    return new FileStream(dir + fileName, FileMode.Append, FileAccess.Write);
                else
                    return new FileStream(dir + fileName, FileMode.Create, FileAccess.Write);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static FileStream Create(string filePath)
        {
            // Defaults to truncating any existing file.
            return Create(filePath, false);
        }

        public static FileStream Create(string filePath, bool append)
        {
            try
            {
                if (string.IsNullOrEmpty(filePath))
                    return null;

                if (!Directory.Exists(Path.GetDirectoryName(filePath)))
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));

                if (append && System.IO.File.Exists(filePath))
                    return new FileStream(filePath, FileMode.Append, FileAccess.Write);
                else
                    return new FileStream(filePath, FileMode.Create, FileAccess.Write);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static bool DeleteAll(string dir, string fileName, string extension)
        {
            if (string.IsNullOrEmpty(dir) || string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(extension))
                return false;

            if (!Directory.Exists(dir))
                return false;

            bool retVal = true;
            // fileName + extension is a search pattern, so "*" with ".log" matches every .log file
            // directly in dir, not in subdirectories.
            foreach (string file in Directory.GetFiles(dir, fileName + extension))
            {
                try
                {
                    System.IO.File.Delete(file);
                }
                catch (Exception)
                {
                    // A failed delete is recorded but the loop goes on; the result is true only if
                    // every match was deleted, including when none matched.
                    retVal = false;
                }
            }

            return retVal;
        }

        public static void Copy(string destFile, string sourceFile, long sourceStart, long sourceStop, bool append)
        {
            using (FileStream writer = new FileStream(destFile, append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.Write))
            {
                // The whole range is held in memory; start 10 and stop 20 copy the 10 bytes at
                // offsets 10 to 19.
                byte[] buffer = new byte[sourceStop - sourceStart];
                using (BinaryReader binReader = new BinaryReader(new FileStream(sourceFile, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.Default))
                {
                    binReader.BaseStream.Position = sourceStart;
                    binReader.Read(buffer, 0, buffer.Length);
                }

                writer.Write(buffer, 0, buffer.Length);
            }
        }

        public static void Merge(byte[] buffer1, string fileBuffer2, string newFilePath)
        {
            using (FileStream writer = new FileStream(newFilePath, FileMode.Create, FileAccess.Write, FileShare.Write))
            {
                writer.Write(buffer1, 0, buffer1.Length);
                using (BinaryReader reader2 = new BinaryReader(new FileStream(fileBuffer2, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    int count;
                    while ((count = (int)(reader2.BaseStream.Length - reader2.BaseStream.Position)) > 0)
                    {
                        // Copies the second file in chunks of at most 1,000,000 bytes, so
                        // 2,500,000 remaining bytes go as 1,000,000, 1,000,000 and 500,000.
                        int reads = count > 1000000 ? 1000000 : count;
                        byte[] buffer2 = reader2.ReadBytes(reads);
                        writer.Write(buffer2, 0, reads);
                        writer.Flush();
                    }
                }
            }
        }
    }
}
