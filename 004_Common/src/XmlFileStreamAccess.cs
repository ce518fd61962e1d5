/*
 * Saves objects as XML files and loads them back with XmlSerializer. Saving writes to a side file
 * first, which then replaces the target or is moved into its place. Both methods lock on the
 * instance, so calls on one instance run one at a time. Exceptions are caught, printed to the
 * console and turned into a false or default(T) result.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Runtime.CompilerServices;

namespace Jalvirio.Diagramer.Common
{
    public class XmlFileStreamAccess
    {
        /// <param name="path">Fully build path</param>
        /// <param name="toSave">Object to serialize</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool Serialize(string path, object toSave)
        {
            try
            {
                if (String.IsNullOrEmpty(path) || toSave == null)
                    return false;

                // The existing file is left untouched until serialization has fully succeeded; for
                // example, data.xml is first built as data.xml.tmp.
                string tempPath = path + ".tmp";
                XmlSerializer serializer = new XmlSerializer(toSave.GetType());
                using (XmlWriter writer = XmlWriter.Create(tempPath))
                {
                    serializer.Serialize(writer, toSave);
                    writer.Close();
                }

                //Replace the file.
                if (File.Exists(path))
                    File.Replace(tempPath, path, null);
                else
                    File.Move(tempPath, path);
                // This is reached only after the temporary file has replaced the old file (no
                // backup is kept) or has been moved to the path.
                return true;
            }
            catch (Exception ex)
            {
                Console.Out.WriteLine("Serialize Exception: {0}", ex.Message);
            }

            return false;
        }

        /// <param name="path">Fully build path</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public T Deserialize<T>(string path)
        {
            try
            {
                if (String.IsNullOrEmpty(path))
                    return default(T);

                // This exception is caught below, so for a missing file callers get default(T),
                // the same as for an empty path.
                if (!File.Exists(path))
                    throw new Exception(String.Format("Can't deserialize the path: {0}. The path does not exist.", path));

                XmlSerializer serializer = new XmlSerializer(typeof(T));
                using (FileStream fs = new FileStream(path, FileMode.Open))
                {
                    object toReturn = serializer.Deserialize(fs);
                    if (toReturn == null)
                        throw new Exception(String.Format("Can't deserialize the path: {0}. Object is null.", path));

                    return (T)toReturn;
                }
            }
            catch (Exception ex)
            {
                Console.Out.WriteLine("Deserialize Exception: {0}", ex.Message);
            }

            return default(T);
        }
    }
}
